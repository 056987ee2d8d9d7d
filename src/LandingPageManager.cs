using UnityEngine;
using UnityEngine.SceneManagement;

public class LandingPageManager : MonoBehaviour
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
        timer += Time.deltaTime;
    }

    public void ToggleCredits()
    {
        ShowCredits = !ShowCredits;

        credits.SetActive(ShowCredits);
    }

    public void StartGame()
    {
        // Credits visibility is reapplied before loading; a single-mode load then replaces this
        // scene.
        credits.SetActive(ShowCredits);

        SceneManager.LoadScene("CrowdImplementation");
    }
}
