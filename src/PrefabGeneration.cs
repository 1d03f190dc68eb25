/*
 * On each enable, spawns one obstacle chosen from the first numberofObstacle prefabs (the int
 * Random.Range excludes its maximum). It becomes a child raised y1 to y2 and 16 to 26 ahead on z,
 * and disabling destroys it.
 */
using UnityEngine;

public class PrefabGeneration : MonoBehaviour {
	public int numberofObstacle ;
	public GameObject[] obstacles;
	public float y1 = 6;
	public float y2 = 10;
	private GameObject obstacle;

	void OnDisable ()
	{
		Destroy (obstacle);

	}
		
	void OnEnable () {
		obstacle = (GameObject) Instantiate(obstacles[Random.Range(0,numberofObstacle)], gameObject.transform.position +new Vector3(0,Random.Range(y1,y2),Random.Range(16f,26f)) , Quaternion.identity );
		obstacle.transform.parent = gameObject.transform;

	}
}
