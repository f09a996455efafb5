/*
 * Restarts the game through the MenuActions component on the GameManager object, then returns to
 * the MainMenu scene.
 */
using UnityEngine;

public class EndingScene : MonoBehaviour {

    public void RestartGame()
    {
        GameObject.Find("GameManager").GetComponent<MenuActions>().RestartGame();
        Application.LoadLevel("MainMenu");
    }
}
