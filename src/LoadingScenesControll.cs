using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScenesControll : MonoBehaviour
{
    public string NextScenes;

    // Shown by MenuDemoControl.Play, which stopped time: run the game again and load the scene.
    void Start()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene(NextScenes);
    }
}
