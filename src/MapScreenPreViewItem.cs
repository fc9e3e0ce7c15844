using UnityEngine;
using UnityEngine.UI;
using calmefen;

public class MapScreenPreViewItem : MonoBehaviour
{
	public string picName;
	public Image pic;
	private string path = "Kikirara/MapPreview/";
	// Use this for initialization
	void Start ()
	{
		// The sprite is looked up under the MapPreview folder by picName; if nothing loads, the
		// image keeps the sprite assigned in the editor.
		var sprite = ResourcesEx.LoadResourcesOrLocal<Sprite>(path + picName);
		if(sprite != null)
		{
			pic.sprite = sprite;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
