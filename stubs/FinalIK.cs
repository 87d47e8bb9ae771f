// Stand-in for the Final IK asset (RootMotion.FinalIK): holds the targets, weights and poses that
// CarDriverIK sets. No solving: posing the figure is animation and rendering.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class IKEffector
    {
        public Transform target;
        public float positionWeight;
    }

    public class FBIKChain
    {
        public float push;
    }

    public class IKSolverFullBodyBiped
    {
        public IKEffector bodyEffector = new IKEffector();
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public IKEffector leftFootEffector = new IKEffector();
        public IKEffector rightFootEffector = new IKEffector();
        public IKEffector leftThighEffector = new IKEffector();
        public IKEffector rightThighEffector = new IKEffector();
        public FBIKChain leftArmChain = new FBIKChain();
        public FBIKChain rightArmChain = new FBIKChain();
    }

    public class FullBodyBipedIK : MonoBehaviour
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
    }

    public class HandPoser : MonoBehaviour
    {
        public Transform poseRoot;
    }
}
