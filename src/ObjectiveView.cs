/*
 * Shows one objective box: a row of icons, an amount label, and checkmark or failed overlays.
 * SetSprites builds the icons centred in the box, SetValue sets the amount, and Update counts a
 * higher displayed amount down step by step. Icons draw one depth above the widget and overlays
 * two above it, so the overlays cover the icons.
 */
using UnityEngine;
using System.Collections.Generic;
using Alsanor.Hex4;

[RequireComponent(typeof(UIWidget))]
public class ObjectiveView : MonoBehaviour
{
	private const string OBJECTIVES_SUBFOLDER = "";
	public float iconScale = 1f;
	public float iconGap = 0.8f;
	public int boxPadding = 175;

	private const float TICKS_PER_SECOND = 15f;
	private const int SPRITE_SIZE = 140;
	public UILabel amountLabel;
	public UISprite checkMarkSprite;
	public UISprite objectiveFailedSprite;
	public UISprite iconSpritePrefab;
	public GameObject iconContainer;
	public IList<string> spriteNames { get; private set; }
	
	private UIWidget widget;
	
	private int _value;
	private int _targetValue;

	private float nextUpdateTime;
	
	void Awake()
	{
		widget = GetComponent<UIWidget>();

		if (iconSpritePrefab == null) {
			Log.Info (">>>>>>> missing icon prefab " + gameObject.name);
		}

		nextUpdateTime = 0;
	}	
	public void SetValue(int value, bool animate, bool hideLabel)
	{
		_targetValue = value;
		// Increases and non-animated changes apply at once. Animated decreases are left to Update
		// at 15 steps per second, and hideLabel affects only this immediate path.
		if(!animate || _value < _targetValue)
		{
			_value = _targetValue;
			UpdateScoreText(hideLabel);
		}
	}
	
	public void SetCheckmarkVisible(bool visible)
	{
		SetVisible(checkMarkSprite, visible);
	}
	
	public void SetObjectiveFailedVisible (bool visible) {
		SetVisible(objectiveFailedSprite, visible);
	}
	
	public void SetDepth(int depth)
	{
		widget.depth = depth;
		amountLabel.depth = depth;
	}
	
	private void SetVisible(UISprite sprite, bool visible)
	{
		NGUITools.SetActive(sprite.gameObject, visible);
		if(visible)
		{
			sprite.depth = widget.depth + 2;
		}
	}
	
	public void SetSprites(IList<string> spriteNames)
	{
		var spriteCount = spriteNames.Count;
		// Offsets centre the row, so three sprites get -1, 0 and 1. With iconGap 0.8 and
		// boxPadding 175, each step is 140 units.
		var middle = (spriteCount - 1) / 2f;
		
		for(int i = 0; i < spriteCount; i++)
		{
			var spriteName = spriteNames[i];
			
			CreateSprite(spriteName, i - middle);
		}
		
		if(spriteCount > 1)
		{
			// Widens the box for several icons: 200 wide with 3 icons becomes 420.
			widget.width = (int)(widget.width * spriteCount * 0.7f);
		}

		this.spriteNames = spriteNames;
	}

	private void CreateSprite(string spriteName, float offset)
	{
		// The new empty object is destroyed at once. The icon is a prefab copy placed under
		// iconContainer when it is set, and under this object otherwise.
		var go = new GameObject ();

		if (iconContainer != null) {
			Destroy (go);
			go = NGUITools.AddChild (iconContainer, iconSpritePrefab.gameObject);
		} else {
			Destroy (go);
			go = NGUITools.AddChild (gameObject, iconSpritePrefab.gameObject);
		}

		go.transform.localScale = new Vector3 (iconScale, iconScale, 0);

		var sprite = go.GetComponent<UISprite>();
		sprite.spriteName = OBJECTIVES_SUBFOLDER + spriteName;
		UISpriteData sd = sprite.atlas.GetSprite (OBJECTIVES_SUBFOLDER + spriteName);
		float height = sd.height + sd.paddingTop + sd.paddingBottom;
		float width = sd.width + sd.paddingLeft + sd.paddingRight;
		// Height over width, padding included, keeps the atlas aspect ratio. A 100 by 50 sprite
		// gives 0.5, so a default 140-wide icon is 70 high.
		float ratio = height / width;
		Vector3 tmpPos = sprite.transform.localPosition;
		tmpPos.x = offset * iconGap * boxPadding;

		if (spriteName.Contains ("boss")) {
			sprite.width = 300;
			sprite.height = (int)(300f * ratio);
		} else {
			sprite.width = spriteSize;
			sprite.height = (int)(spriteSize * ratio);
		}

		sprite.transform.localPosition = tmpPos;
		sprite.depth = widget.depth + 1;
	}
	
	private int spriteSize
	{
		get
		{
			return (int)(SPRITE_SIZE * iconScale);
		}
	}
	
	void Update()
	{
		if(_value > _targetValue && Time.time > nextUpdateTime)
		{
			_value--;
			UpdateScoreText();
			nextUpdateTime = Time.time +  (1f / TICKS_PER_SECOND);
		}
	}
	
	private void UpdateScoreText(bool hideLabel = false)
	{
		// Zero or negative amounts show no text.
		amountLabel.text = _value > 0 ? _value.ToString () : string.Empty;

		if(hideLabel)
		{
			amountLabel.text = string.Empty;
		}
	}
}
