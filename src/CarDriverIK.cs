/*
 * Puts an IK-driven driver figure into a vehicle and turns the vehicle's steering wheel from
 * steering input. Awake reads the saved quality level. Start then, for any non-zero quality,
 * spawns the driver prefab at the vehicle's Driver child. It points the FullBodyBipedIK hand, foot
 * and thigh effectors at bone-named objects inside the vehicle, so the driver's limbs follow those
 * objects. Each LateUpdate, for the player type only, adds steer input into a clamped wheel angle
 * and writes it to one local Euler axis of the steering wheel.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class CarDriverIK : MonoBehaviour
{
    /// <summary>
    /// The direction the steering wheel rotates at (local space).
    /// </summary>
    public enum SteerDirection { x, y, z };
    /// <summary>
    /// Chooses which local Euler component LateUpdate overwrites with the steering angle; the other
    /// two components keep their current values.
    /// </summary>
    public SteerDirection direction = SteerDirection.z;

    /// <summary>
    /// Does the steering wheel rotate in opposite direction?
    /// </summary>
    public bool invertSteeringWheelRotation = true;
    public enum PlayerType
    {
        player, ai
    }
    public GameObject driverPrefab;
    /// <summary>
    /// Selects the bone names looked up in the vehicle (mixamorig names for player, Bip01 names for
    /// ai) and whether the steering wheel is driven at all.
    /// </summary>
    public PlayerType playerType;
    /// <summary>
    /// Read from PlayerPrefs in Awake; GetInt returns 0 when the key is missing, so an unset
    /// quality means no driver is spawned.
    /// </summary>
    private int quality;
    private FullBodyBipedIK ik;
    private GameObject driverPosition;
    private GameObject steeringWheel;
    private GameObject rHand;
    private GameObject lHand;
    private GameObject rFoot;
    private GameObject lFoot;
    private GameObject rThigh;
    private GameObject lThigh;
    private HandPoser rHandPoser;
    private HandPoser lHandPoser;
    private RCC_CarControllerV3 carController;
    private GameObject player;
    /// <summary>
    /// Current wheel angle in degrees, carried across frames and held within plus or minus
    /// maxSteeringAngle.
    /// </summary>
    private float wheelAngle;
    /// <summary>
    /// Multiplier applied to wheelAngle when it is written to the wheel; Start sets it to -1 when
    /// the rotation is inverted.
    /// </summary>
    private int sign = 1;
    private float maxSteeringAngle = 45f;


    void Awake()
    {
        quality = PlayerPrefs.GetInt("Quality");
    }

    void Start()
    {
        if (invertSteeringWheelRotation)
        {
            sign = -1;
        }
        if (playerType == PlayerType.player)
        {
            // Wheel and controller are looked up only for the player type, which is also the only
            // type LateUpdate drives, so they stay null for ai.
            steeringWheel = GenericFunctionsScript.FindChild(gameObject, "SteeringWheel");
            carController = GetComponent<RCC_CarControllerV3>();
        }
        if (quality != 0)
        {
            driverPosition = GenericFunctionsScript.FindChild(gameObject, "Driver");
            // The driver is spawned at the Driver object's world pose and is parented to it at the
            // end of Start.
            player = Instantiate(driverPrefab, driverPosition.transform.position, driverPosition.transform.rotation);
            ik = player.GetComponent<FullBodyBipedIK>();
            if (playerType == PlayerType.player)
            {
                // These are objects inside the vehicle named like rig bones; they become the IK
                // targets below, so the driver's hands, feet and thighs follow them.
                rHand = GenericFunctionsScript.FindChild(gameObject, "mixamorig:RightHand");
                lHand = GenericFunctionsScript.FindChild(gameObject, "mixamorig:LeftHand");
                rFoot = GenericFunctionsScript.FindChild(gameObject, "mixamorig:RightFoot");
                lFoot = GenericFunctionsScript.FindChild(gameObject, "mixamorig:LeftFoot");
                rThigh = GenericFunctionsScript.FindChild(gameObject, "mixamorig:RightUpLeg");
                lThigh = GenericFunctionsScript.FindChild(gameObject, "mixamorig:LeftUpLeg");
                // The hand posers come from the spawned driver's own hand bones, unlike the
                // targets above, which come from the vehicle.
                rHandPoser = GenericFunctionsScript.FindChild(player, "mixamorig:RightHand").GetComponent<HandPoser>();
                lHandPoser = GenericFunctionsScript.FindChild(player, "mixamorig:LeftHand").GetComponent<HandPoser>();
                // Only the player rig pins the body effector to the vehicle's Spine1 object at
                // full weight; the ai rig leaves the body effector as the prefab set it.
                ik.solver.bodyEffector.target = GenericFunctionsScript.FindChild(gameObject, "mixamorig:Spine1").transform;
                ik.solver.bodyEffector.positionWeight = 1f;
            }
            if (playerType == PlayerType.ai)
            {
                rHand = GenericFunctionsScript.FindChild(gameObject, "Bip01 R Hand");
                lHand = GenericFunctionsScript.FindChild(gameObject, "Bip01 L Hand");
                rFoot = GenericFunctionsScript.FindChild(gameObject, "Bip01 R Foot");
                lFoot = GenericFunctionsScript.FindChild(gameObject, "Bip01 L Foot");
                rThigh = GenericFunctionsScript.FindChild(gameObject, "Bip01 R Thigh");
                lThigh = GenericFunctionsScript.FindChild(gameObject, "Bip01 L Thigh");
                rHandPoser = GenericFunctionsScript.FindChild(player, "Bip01 R Hand").GetComponent<HandPoser>();
                lHandPoser = GenericFunctionsScript.FindChild(player, "Bip01 L Hand").GetComponent<HandPoser>();

            }
            // set individual points for hands based on where hands are located in driver prefab
            rHandPoser.poseRoot = rHand.transform;
            lHandPoser.poseRoot = lHand.transform;

            ik.solver.rightArmChain.push = 1.0f;
            ik.solver.leftArmChain.push = 1.0f;

            ik.solver.rightHandEffector.target = rHand.transform;
            ik.solver.leftHandEffector.target = lHand.transform;

            ik.solver.rightFootEffector.target = rFoot.transform;
            ik.solver.leftFootEffector.target = lFoot.transform;

            ik.solver.leftThighEffector.target = lThigh.transform;
            ik.solver.rightThighEffector.target = rThigh.transform;

            // Setting transform.parent keeps the world pose, so the driver stays where it was
            // spawned and from then on moves with the vehicle.
            player.transform.parent = driverPosition.transform;
        }
    }

    void LateUpdate()
    {
        if (playerType == PlayerType.player)
        {
            if (carController != null)
            {
                // Non-zero input is added as degrees each frame; for example, a steady 0.5 takes
                // the wheel from 0 to the 45 degree stop in 90 frames.
                if (carController.steerInput != 0)
                {
                    wheelAngle += carController.steerInput;
                    if (wheelAngle <= -maxSteeringAngle)
                    {
                        wheelAngle = -maxSteeringAngle;
                    }
                    if (wheelAngle >= maxSteeringAngle)
                    {
                        wheelAngle = maxSteeringAngle;
                    }
                }
                else
                {
                    // With no input, the wheel steps back toward centre by up to one degree per frame.
                    if (wheelAngle != 0)
                    {
                        // Min caps the step at the remaining distance, so -0.4 goes straight to 0
                        // instead of overshooting to 0.6, while -3 becomes -2.
                        if (wheelAngle < 0)
                        {
                            wheelAngle += Mathf.Min(1, -wheelAngle);
                        }
                        if (wheelAngle > 0)
                        {
                            wheelAngle -= Mathf.Min(1, wheelAngle);
                        }
                    }
                }
                // Only the check matching the enum value runs, so one axis is overwritten; with
                // sign -1, a wheel angle of 20 is written as -20.
                if (direction == SteerDirection.x)
                    steeringWheel.transform.localEulerAngles = new Vector3(sign * wheelAngle, steeringWheel.transform.localEulerAngles.y, steeringWheel.transform.localEulerAngles.z);

                if (direction == SteerDirection.z)
                    steeringWheel.transform.localEulerAngles = new Vector3(steeringWheel.transform.localEulerAngles.x, steeringWheel.transform.localEulerAngles.y,  sign * wheelAngle);

                if (direction == SteerDirection.y)
                    steeringWheel.transform.localEulerAngles = new Vector3(steeringWheel.transform.localEulerAngles.x, sign * wheelAngle, steeringWheel.transform.localEulerAngles.z);
            }
        }
    }
}
