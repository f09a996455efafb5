using UnityEngine;

public class ClickTest : MonoBehaviour
{
    private bool LeftMouseButtonClicked;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        // A click seen here is remembered until the cursor is over this object, which then
        // deactivates.
        if (Input.GetMouseButtonDown(0))
        {
            LeftMouseButtonClicked = true;
        }
	}

    void OnMouseOver()
    {
        if (LeftMouseButtonClicked)
        {
            LeftMouseButtonClicked = false;
            gameObject.SetActive(false);
        }
    }
}
