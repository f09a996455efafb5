/*
 * Keeps one GameManager alive across scene loads; it carries SceneToLoad, a scene index that the
 * intro story scene reads.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    private int sceneToLoad;

    public int SceneToLoad
    {
        get { return sceneToLoad; }
        set { sceneToLoad = value; }
    }

    void Awake()
    {

        // The count includes this instance, so a later copy, such as one in a reloaded scene,
        // destroys itself and the persisting one stays.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(transform.gameObject);
    }

}
