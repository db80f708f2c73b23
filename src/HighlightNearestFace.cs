using UnityEngine;
using ProBuilder2.Common;

//This is not an example of how to bake lightmaps or do anything with lightmap data! This is just to demonstrate finding the nearest triangle based on a world position, and setting a color value of the faces/triangles.

public class HighlightNearestFace : MonoBehaviour
{
	pb_Object target;		// target ProBuilder Object
	pb_Face nearest;		// the nearest face

	public float travel = 50f;
	public float speed = 0.2f;

	void Start()
	{
		// create a shape and assign it
		target = pb_ShapeGenerator.PlaneGenerator(travel, travel, 25, 25, Axis.Up, false);
		
		target.SetFaceMaterial(target.faces, pb_Constant.DefaultMaterial);		// apply the default material

		// position
		target.transform.position = new Vector3(travel*.5f, 0f, travel*.5f);
		
		// Call ToMesh in order to put it in mesh renderer & filter
		target.ToMesh();

		// Refresh everything: UVs, colors, normals, tangents and collisions
		target.Refresh(RefreshMask.All);

		Camera cam = Camera.main;
		cam.transform.position = new Vector3(25f, 40f, 0f);
		cam.transform.localRotation = Quaternion.Euler(new Vector3(065f, 0f, 0f));
	}

	void Update()
	{
		// use perlin noise to move around the target object.  this is strictly for demo purposes ;)
		float time = Time.time*speed;
		// PerlinNoise stays roughly within 0..1, so x and z wander over 0..travel, the same span
		// the plane covers after Start moves it by half of travel. With travel 50, the point stays
		// between 0 and 50.
		Vector3 pos = new Vector3(Mathf.PerlinNoise(time, time)*travel, 2f, Mathf.PerlinNoise(time+1f, time+1f)*travel);
		transform.position = pos;

		// check for null targets & alert the user
		if(target == null)
		{ 
			Debug.LogWarning("Missing the ProBuilder Mesh target!"); 
			return;
		}


		// Find the nearest pb_Face to target gameObject ... do this in local space please!
		Vector3 localPosition = target.transform.InverseTransformPoint(transform.position);

		// reset the last.
		if(nearest != null)
		{
			// Return the previous face to white first, or every face that was ever nearest would
			// stay blue.
			target.SetFaceColor(nearest, Color.white);
		}

		int len = target.faces.Length;
		float distance = Mathf.Infinity;
		// Assumes the mesh has at least one face. Since distance starts at Infinity, the first
		// face checked always replaces this.
		nearest = target.faces[0];	// initialize nearest to the first face
		
		// this is a wasteful for loop, but this isn't a high load situation
		for(int i = 0; i < len; i++)
		{
			// Both points are in the target's local space, so the object's position, rotation and
			// scale don't affect the comparison.
			float d = Vector3.Distance(localPosition, FaceCenter(target, target.faces[i]));
			
			// Strict less-than keeps the earlier face when two are equally near.
			if( d < distance)
			{
				distance = d;
				nearest = target.faces[i];
			}
		}		

		target.SetFaceColor(nearest, Color.blue);
		target.RefreshColors();		// apply the change.  we could also just call Refresh(), but doing an atomic refresh instead
	}


	Vector3 FaceCenter(pb_Object pb, pb_Face face)
	{
		Vector3[] vertices = pb.vertices;
		Vector3 center = Vector3.zero;
		
		// Averages each distinct vertex once, even when a face's triangles share it. A quad with
		// corners (0,0,0), (2,0,0), (0,0,2) and (2,0,2) gives (1,0,1).
		foreach(int i in face.distinctIndices)
		{
			center.x += vertices[i].x;
			center.y += vertices[i].y;
			center.z += vertices[i].z;
		}
		
		float count = face.distinctIndices.Length;
		center.x /= count;
		center.y /= count;
		center.z /= count;
		return center;		
	}
}
