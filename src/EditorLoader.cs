/*
 * Starts the editor: flags it active in Awake and additively loads the Loading scene. Then, 100
 * times at 10-second intervals (about 1000 s), it destroys an object tagged IntroAnimation if one
 * is found.
 */
using UnityEngine;
using System.Collections;

public class EditorLoader : MonoBehaviour
{
	public static bool isActive;
	
	private void Awake()
	{
		EditorLoader.isActive = true;
	}
	
	void Start ()
	{
		Application.LoadLevelAdditive("Loading");
		StartCoroutine(CheckAndDelete());
	}
	
	// HACK: we need to ensure that all is destroyed...
	IEnumerator CheckAndDelete()
	{
		int count = 0;
		while(count < 100)
		{
			yield return new WaitForSeconds(10);
			GameObject intro = GameObject.FindGameObjectWithTag("IntroAnimation");
			if(intro != null)
			{
				Object.Destroy(intro);
			}
			count += 1;
		}
	}
}
