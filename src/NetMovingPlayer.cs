using UnityEngine;

/// <summary>
/// Drives a character from the joystick on the owning client and shares position, rotation and
/// input with the others over Photon.
/// </summary>
public class NetMovingPlayer : Moving
{

	JoystickControl joystick;
	PlayerHost host;

    //input vector3
    Vector2 moveInput = Vector3.zero;


	// Use this for initialization
	protected override void Start ()
	{
        base.Start();
        host = GetComponent<PlayerHost>();
        if (host.isMine)
        {
            SetPlayerControls();
        }
	}

    protected override void Update()
    {
        //get inputs only for myself
        if (host.isMine)
        {
            GetInputs();
        }
        //apply moveInput to parent update to do mathsss to it and set player movement via other classes
        base.Update();
        // Runs on every instance, so remote copies keep moving on the last moveInput received from
        // the stream.
        SetMovement(new Vector3(moveInput.x, 0, moveInput.y));
    }

	protected void SetPlayerControls ()
	{
		joystick = PlayerControls.Instance.joystick;
	}

	//this is for input 
	void GetInputs ()
	{
		// Doubling then clamping reaches full speed at half deflection; for example 0.5 gives 1
		// and 0.8 gives 1.
		moveInput = new Vector2(Mathf.Clamp(joystick.joyPosition.x * 2, -1, 1), Mathf.Clamp(joystick.joyPosition.y * 2, -1, 1));
	}

	#region Network
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) //this is for network
    {
        if (stream.isWriting)
        {
            //serialize local instance data
            Vector3 curPos = tform.position;
            Quaternion curRot = tform.rotation;
            // The write order (position, rotation, input) must match the read order below, or the
            // values land in the wrong fields.
            stream.Serialize(ref curPos);
            stream.Serialize(ref curRot);
            stream.Serialize(ref moveInput);
        }
        else
        {
            //set local remote values to serialized data
            Vector3 remotePos = Vector3.zero;
            Quaternion remoteRot = Quaternion.identity;
            stream.Serialize(ref remotePos);
            stream.Serialize(ref remoteRot);
            stream.Serialize(ref moveInput);

            //set local remote values to serialized data if not this player instance
            tform.position = Vector3.Lerp(tform.position, remotePos, ds.dTime * 5);
            tform.rotation = Quaternion.Lerp(tform.rotation, remoteRot, ds.dTime * 5);
        }
    }
    #endregion
}
