/*
 * Each frame moves this object to the target's world position and, if faceForward is set, matches
 * its forward direction.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
	public Transform targetTransform;
	
	public bool faceForward;
	
	private Transform thisTransform;
	
	public void Start()
	{
		thisTransform = transform;
	}
	
	public void Update()
	{
		// follow
		thisTransform.position = targetTransform.position;
		if(faceForward)
		{
			thisTransform.forward = targetTransform.forward;
		}
	}
}
