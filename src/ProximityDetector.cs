/*
 * Checks the distance to the Player-tagged object every frame. It raises OnEnter once when that
 * object comes closer than DetectionDistance and OnExit once when it moves back out. WithinRange
 * remembers the last side, so each event fires only on a crossing.
 */
using UnityEngine;
 
public class ProximityDetector : MonoBehaviour
{
	public GameObject Target;
	public float DetectionDistance;
	public event System.Action OnEnter;
	public event System.Action OnExit;
	public bool UpdateOnStart;
    private bool _WithinRange;

	public bool WithinRange 
	{
        get
        {
            return _WithinRange;
        }
    }

	public float Distance
	{
		get
		{
			return Vector3.Distance (gameObject.GetComponent<Transform> ().position, Target.GetComponent<Transform> ().position);
		}
	}
 
	void Start()
	{
        Target = GameObject.FindGameObjectWithTag("Player");
    }
 
	void Update()
	{
		UpdateStatus ();
	}

	void UpdateStatus()
	{
		if (Target != null) {
            if (Distance < DetectionDistance) {
				if (!WithinRange) {
					if (OnEnter != null)
						OnEnter ();
					_WithinRange = true;
				}
            }
            else if (WithinRange) {
				if (OnExit != null)
					OnExit();
				_WithinRange = false;
			}
		}
	}
}
