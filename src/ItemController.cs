using UnityEngine;

public class ItemController : MonoBehaviour
{
	ItemHelper itemHelper;
	
	public float rotateSpeed = 200.0f;
	
	// Use this for initialization
	void Start ()
	{
		itemHelper = GameObject.Find("Game/ItemHelper").GetComponent<ItemHelper>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spins at rotateSpeed degrees per second. Scale is recopied every frame so every item
		// follows ItemHelper.itemScale.
		transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
		transform.localScale = itemHelper.itemScale;
	}
}
