using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingPageManager : MonoBehaviour
{
    public GameObject splash;
    public GameObject landing;
    public GameObject credits;
    public GameObject pleh;

    bool ShowCredits = false;

    float timer = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        // A single-mode load replaces this scene with the start scene.
        SceneManager.LoadScene("startScene");
    }
}
