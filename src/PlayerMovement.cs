/*
 * Applies the player's steering through its Rigidbody2D: thrust along local up, torque for
 * turning, and rotation toward the mouse. Each action does nothing and returns false while
 * PlayerManager reports frozen.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	Rigidbody2D rb;
	PlayerManager playerManager;
	MenuActions menuActions;
	public float acceleration,turnSpeed;
	
	void Awake ()
	{
		rb=GetComponent<Rigidbody2D>();
		playerManager=GetComponent<PlayerManager>();
	}
	
	void Start()
	{
		menuActions = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MenuActions>();
	}
	
	public bool MoveForward ()
	{
		if(!playerManager.Frozen)
		{
			rb.AddRelativeForce(Vector2.up*acceleration);
			return true;
		}
		return false;
	}
	
	public bool TurnLeft ()
	{
		if(!playerManager.Frozen)
		{

			// Positive torque turns counterclockwise, and TurnRight applies the negative value.
			rb.AddTorque(turnSpeed);
			return true;
		}
		return false;
	}

	public bool TurnRight ()
	{
		if(!playerManager.Frozen)
		{
            rb.AddTorque(-turnSpeed);
			return true;
		}
		return false;
	}
	
	public bool HandleMouseLook(Vector3 mousePosition)
	{
		if(!playerManager.Frozen)
		{
			// Thumbstick mode aims from the fixed screen point (150,150) at speed 2. Centre mode
			// uses the middle of the screen at speed 5.
			Vector3 screenPoint=new Vector3(150,150,0);
			float speed=2f;
			if(menuActions.MouseControlState==MenuActions.MouseState.centerOfScreen)
			{
				screenPoint=new Vector3(Screen.width/2,Screen.height/2);
				speed=5f;
			}
			Vector2 direction=mousePosition-screenPoint;
			float angle=Mathf.Atan2(direction.y,direction.x)*Mathf.Rad2Deg;
			// Atan2 measures from +x, so subtracting 90 points local up at the mouse. For example,
			// a mouse straight above the point gives 90 degrees and a target rotation of 0.
			transform.rotation=Quaternion.Slerp(transform.rotation,Quaternion.Euler(0f,0f,angle-90),Time.deltaTime*speed);
			return true;
		}
		return false;
	}
}
