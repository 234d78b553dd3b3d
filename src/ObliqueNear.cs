/*
 * Before culling, replaces the camera's near plane with a plane through the plane transform's
 * position facing world down. It does this by rewriting the projection matrix's third row every
 * frame.
 */
using UnityEngine;

public class ObliqueNear : MonoBehaviour
{
	public Transform plane;
	
	public Matrix4x4 CalculateObliqueMatrix(Matrix4x4 projection, Vector4 clipPlane)
	{
		Vector4 q = projection.inverse * new Vector4(
			Mathf.Sign(clipPlane.x),
			Mathf.Sign(clipPlane.y),
			1.0f,
			1.0f
			);
		// Scales the plane so its dot product with q equals 2, which the third-row substitution
		// below turns into the near-clip condition.
		Vector4 c = clipPlane * (2.0f / (Vector4.Dot(clipPlane, q)));
		// third row = clip plane - fourth row
		projection[2] = c.x - projection[3];
		projection[6] = c.y - projection[7];
		projection[10] = c.z - projection[11];
		projection[14] = c.w - projection[15];
		
		return projection;
	}
	
	public void OnPreCull()
	{
		Matrix4x4 projection = camera.projectionMatrix;
		Matrix4x4 world = camera.worldToCameraMatrix;
		
		Vector3 pos = world.MultiplyPoint(plane.position);
		Vector3 normal = world.MultiplyVector(-Vector3.up);
		normal.Normalize();
		
		Vector4 clipPlane = (Vector4)normal;
		clipPlane.w = -Vector3.Dot(normal, pos);
		
		camera.projectionMatrix = CalculateObliqueMatrix(projection, clipPlane);
	}
}
