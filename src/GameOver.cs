using UnityEngine;

/// <summary>
/// Sits on the finish trigger. A horse arriving first marks the race lost, so the dog's later
/// arrival fails. A dog arriving first wins.
/// </summary>
public class GameOver : MonoBehaviour
{
	/// <summary>
	/// Static so other scripts can read the result. Reset in Start on each scene load.
	/// </summary>
	public static bool isFail;
	public static bool isComplete;
	private GameObject sparkle;
	private bool isTrigger;
	private bool ULose; // means that lose unreasonable, make an annoying trap for the player.
	// Use this for initialization
	void Start ()
	{
		ULose = false; // initial false
		isTrigger = false;
		sparkle = Resources.Load ("Sparkle Rising") as GameObject;
		isFail = false;
		isComplete = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnTriggerEnter(Collider col)
	{
		print("trigger with: " + col.gameObject.name);
		if(col.gameObject.tag == "Horse")
		{
			ULose = true;
			print("fail");
		}

		else if(col.gameObject.tag == "Dog" && !ULose)
		{
			if(!isTrigger) // if dog meet the Thrigger, only execute once.
			{
				isTrigger = true;

				print("win");
				isComplete = true;

				// Five sparkles 3 units apart along x, from -5 to +7, each 2 below and 2 behind
				// the trigger.
				Instantiate(sparkle, new Vector3(transform.position.x-5f, transform.position.y-2f, transform.position.z-2f), Quaternion.identity);
				Instantiate(sparkle, new Vector3(transform.position.x-2f, transform.position.y-2f, transform.position.z-2f), Quaternion.identity);
				Instantiate(sparkle, new Vector3(transform.position.x+1f, transform.position.y-2f, transform.position.z-2f), Quaternion.identity);
				Instantiate(sparkle, new Vector3(transform.position.x+4f, transform.position.y-2f, transform.position.z-2f), Quaternion.identity);
				Instantiate(sparkle, new Vector3(transform.position.x+7f, transform.position.y-2f, transform.position.z-2f), Quaternion.identity);
				// Disabling the trigger stops any later arrival from changing the result.
				gameObject.SetActive(false);
			}
		}

		else if(col.gameObject.tag == "Dog" && ULose)
		{
			isFail = true;
			gameObject.SetActive(false);
		}
	}
}
