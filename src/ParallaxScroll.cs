/*
 * Scrolls this renderer's texture by the player's position times scrollSpeed, wrapped into 0 to 1.
 * For example, x 12.5 at speed 0.1 gives offset 0.25.
 */
using UnityEngine;

public class ParallaxScroll : MonoBehaviour {

    public float scrollSpeed;

    Vector2 savedOffset;
    GameObject player;

    void Start()
    {
        savedOffset = GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex");

        player = GameObject.FindGameObjectWithTag("Player");
    }

    void Update()
    {
        float x = Mathf.Repeat(player.transform.position.x * scrollSpeed, 1);
        float y = Mathf.Repeat(player.transform.position.y * scrollSpeed, 1);
        Vector2 offset = new Vector2(x, y);
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
    }

    /// <summary>
    /// The material is shared and its changes persist, so the original offset is put back when this
    /// component is disabled.
    /// </summary>
    void OnDisable()
    {
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }
}
