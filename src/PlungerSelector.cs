using UnityEngine;

/// <summary>
/// Keeps only the arrow for the given index visible and sorts it by depth.
/// </summary>
public class PlungerSelector : MonoBehaviour
{
	public GameObject[] arrows;
	
	public void SetArrow(int index)
	{
		// The index wraps, e.g. 7 with 6 arrows shows arrow 1, but sortingOrder still gets 7.
		int arrowIndex = index % arrows.Length;
		
		for(int i  = 0; i < arrows.Length; i++)
		{
			if(i != arrowIndex)
			{
				// Every arrow other than the chosen one is hidden; the chosen one is activated below.
				arrows[i].SetActive(false);
			}
		}

        arrows[arrowIndex].SetActive(true);
        SpriteRenderer sprite = arrows[arrowIndex].GetComponent<SpriteRenderer>();
		sprite.sortingOrder = index;
	}
	
}
