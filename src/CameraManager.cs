/*
 * Keeps the camera centred on the player and zooms with movement. When the player starts moving,
 * the orthographic size eases to 25 over 3 seconds. When the player stops, it eases back to 20
 * over 10 seconds. Each change of state restarts the ease from the current size, so a reversal
 * mid-zoom continues smoothly.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
	private Transform player;
	private Transform tr;
	private Camera cam;
	private PlayerInput playerInput;

	private bool playerBeganMoving;
	private bool playerStoppedMoving;

	private float startTime;
	private float currentOrtoSize;

	private float minimumOrtoSize = 20f;
	private float maximumOrtoSize = 25f;

	private float zoomInDuration = 3.0f;
	private float zoomOutDuration = 10.0f;

	public void Awake()
	{
		if (FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
		}
			
		tr = transform;
		cam = gameObject.GetComponent<Camera>();
	}

	private void Start ()
	{
		player = GameObject.FindGameObjectWithTag("Player").transform;
		playerInput = player.GetComponent<PlayerInput>();
	}

	private void Update()
	{
		// Only edges of PlayerIsMoving reset the timer and starting size; the frames between keep
		// easing.
		if (playerInput.PlayerIsMoving && !playerBeganMoving)
		{
			startTime = Time.time;
			currentOrtoSize = cam.orthographicSize;

			playerBeganMoving = true;
			playerStoppedMoving = false;
		}
		else if (playerBeganMoving && !playerInput.PlayerIsMoving)
		{
			startTime = Time.time;
			currentOrtoSize = cam.orthographicSize;

			playerBeganMoving = false;
			playerStoppedMoving = true;
		}

		if (playerBeganMoving)
		{
			float t = (Time.time - startTime) / zoomInDuration;
			// SmoothStep clamps t, so the size stays at the target after the duration. For
			// example, halfway from 20 gives 22.5.
			cam.orthographicSize = Mathf.SmoothStep(currentOrtoSize, maximumOrtoSize, t);
		}
		else if (playerStoppedMoving)
		{
			float t = (Time.time - startTime) / zoomOutDuration;
			cam.orthographicSize = Mathf.SmoothStep(currentOrtoSize, minimumOrtoSize, t);
		}
	}

	private void LateUpdate()
	{
		// Z is kept so the camera stays in front of the 2D scene.
		tr.position = new Vector3(player.position.x, player.position.y, tr.position.z);
	}
}
