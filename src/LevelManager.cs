/*
 * UI handlers for pause, death, scene loading and settings. Cancel slows time to 0.001 and shows
 * the pause panel unless the death panel is up. Every scene-changing handler first restores
 * timeScale to 1, so the next scene does not start nearly frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public GameObject Pause;
    public GameObject Death;
    public GameObject Loader;

    public Button resume;
    public Button restart;

    private bool death;

    void Update()
    {
        if (Input.GetButtonDown("Cancel") && Death.activeSelf == false)
        {
            Time.timeScale = 0.001f;
            Pause.SetActive(true);
            resume.Select();
        }

        // The death flag makes restart get selected just once, on the first frame the death panel
        // is seen active.
        if (Death.activeSelf == true && death == false) { death = true; restart.Select(); }
        
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        Pause.SetActive(false);
    }
    public void Exit()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
    public void Quit()
    {
        Application.Quit();
    }

    public void MainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
    public void LoadLevel(Scene scene)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(scene.buildIndex);
    }

    public void Restart()
    {
        Time.timeScale = 1f;
        Loader.SetActive(true);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void NextLevel()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void Pixel(Toggle toggle)
    {
        if (toggle.isOn)
        {
            // A checked toggle stores pixel as 0, an unchecked one as 1.
            PlayerPrefs.SetInt("pixel",0);
        }
        else
        {
            PlayerPrefs.SetInt("pixel", 1);
        }
    }
    public void Unlock()
    {
        // 1001 is above every Record threshold the generators check, the highest being 1000.
        PlayerPrefs.SetInt("Record", 1001);
    }
}
