using UnityEngine;

/// <summary>
/// Attach to a dropdown menu (UIPopupList) to have it change the active UI localization.
/// </summary>

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Awake ()
	{
		mList = GetComponent<UIPopupList>();
		Refresh();
	}

	void Start ()
	{
		// UIPopupList.current is the list raising this change.
		EventDelegate.Add(mList.onChange, delegate()
		{
			Localization.language = UIPopupList.current.value;
		});
	}

	public void Refresh ()
	{
		if (mList != null && Localization.knownLanguages != null)
		{
			// Clearing first stops repeated Refresh calls from adding duplicate entries.
			mList.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
	}
}
