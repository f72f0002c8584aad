using UnityEngine;
using RENLEZA;

/// <summary>
/// Pushes the rigidbody in moveDirection with force scaled by mass and turns to face the way it
/// moves.
/// </summary>
public class Moving : MonoBehaviour
{
    protected DynamicSettings ds;
	public float maxSpeed;
	protected Vector3 moveDirection;
	
	public Transform directorTform;
	
	
	private float mv;
	protected Transform tform;
	protected Rigidbody rbody;
	
	protected virtual void Awake ()
	{			
		tform = transform;
		
		rbody = rigidbody;
		// Mass is read only here, so later mass changes do not change the force; maxSpeed is read
		// each step, so a speed power-up counts.
		mv = rbody.mass;
		

		ds = DynamicSettings.instance;
		
		moveDirection = Vector3.zero;
	}

	// Use this for initialization
	protected virtual void Start () {
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	}
	
	protected virtual void FixedUpdate ()
	{
		rbody.AddForce(moveDirection*maxSpeed*mv*ds.fdTime, ForceMode.Force);
	}
	
	public void SetMovement(Vector3 direction)
	{
		moveDirection = direction;
		
		// A zero direction keeps the current heading, since LookAt needs a point apart from the
		// position.
		if (direction != Vector3.zero)
		{
			directorTform.LookAt(tform.position+moveDirection);
			tform.rotation = directorTform.rotation;
		}
	}
}
