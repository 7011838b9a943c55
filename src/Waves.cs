/*
 * Scrolls the main texture of the first material to make water move. The accumulated offset is
 * applied to X, Y or both, depending on the two public flags.
 */
using UnityEngine;

public class Waves : MonoBehaviour {

	public float rate = 0.03f;
	public float speed = 0.9f;
	public float upintensity = 0.005f;
	public float sideintensity = -0.5f;
	public Mesh mesh;
	
	private Vector3[] verts;
	private Vector2[] uvs0;
	private Vector2[] uvs;
	private int size;
	
	private Vector2 uv;
	private Vector3 v;
	
	
	private Vector3 upMotion;
	private Vector3 originalPos;
	private Texture waterMat;
	public bool offsetX, offsetY;
	
	private float t = 0;
	// Use this for initialization
	void Start () {
		waterMat = renderer.material.mainTexture;
		verts = mesh.vertices;
		uvs0 = mesh.uv;
		size = verts.Length;
		uvs = new Vector2[size];
		
		originalPos = transform.position;
		
	}

	
	// Update is called once per frame
	void Update () {
		// Offset grows by sideintensity per second; with -0.5 it falls by half a texture width
		// each second.
		t += Time.deltaTime * sideintensity;
		if(offsetX){
		uv.x = t;
		}
		if(offsetY){
		uv.y = t;
		}
		
		renderer.materials[0].SetTextureOffset ("_MainTex", uv);
		
		upMotion = new Vector3(0.0f,Mathf.Sin(Time.time)*upintensity*speed, 0.0f);
	}
}
