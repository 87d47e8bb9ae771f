/*
 * On Start, hands NextSceneName to the bl_SceneLoader on the same object.
 */
using UnityEngine;

public class SceneLoad : MonoBehaviour
{
    public string NextSceneName = string.Empty;

    // Use this for initialization
    void Start()
    {
        GetComponent<bl_SceneLoader>().LoadLevel(NextSceneName);
    }
}
