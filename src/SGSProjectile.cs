/*
 * Each frame sets the rigidbody velocity to m_speed along the local forward axis and turns the
 * object to face that direction.
 */
using UnityEngine;

public class SGSProjectile : MonoBehaviour 
{	
	[SerializeField]
	protected float m_speed = 7f;

	
	protected void Update () 
	{
		rigidbody.velocity = transform.TransformDirection(Vector3.forward * m_speed);
		transform.LookAt(transform.position + rigidbody.velocity);
	}
}
