// Stand-ins for the menu assets: bl_SceneLoader loads a scene through SceneManager (no loading
// screen), bl_CameraOrbit keeps the showroom camera's target (no camera movement).
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_SceneLoader : MonoBehaviour
{
    public void LoadLevel(string level)
    {
        SceneManager.LoadScene(level);
    }
}

public class bl_CameraOrbit : MonoBehaviour
{
    public Transform Target;

    public void SetTarget(Transform target)
    {
        Target = target;
    }
}
