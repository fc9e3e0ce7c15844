using UnityEngine;
using System.Collections;

public class LightningBolt : MonoBehaviour
{
    float tween;

    public float duration;

    float startScale;
    float endScale;
	float time = 0f;
	Vector3 dir;
	float speed;
	Vector3 targePos;
	Vector3 pos;
	readonly float waiteTime = 0.2f;
	public void SetTargetPos(Vector3 dir_, Vector3 targetPos_)
	{
        time = 0f;
        dir = dir_;
		targePos = new Vector3 (targetPos_.x , targetPos_.y - 0.5f, targetPos_.z);
		pos = new Vector3 (this.transform.position.x, this.transform.position.y, this.transform.position.z);
		// Speed spreads the distance over duration minus the 0.2 second wait; a duration of 0.2 or
		// less gives a bad speed.
		speed = Vector3.Distance (this.transform.position,targePos) / (duration - waiteTime);
	}

    public void Start()
    {
		StartCoroutine(Timing());
    }

	IEnumerator Timing()
	{
		// Steps of 0.2 per frame, so it takes 5 frames to rise, then it holds for duration, then
		// takes 5 frames to fall.
		while (tween < 1)
		{
			tween += 0.2f;
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds(duration);

		while (tween > 0)
		{
			tween -= 0.2f;
			yield return new WaitForEndOfFrame ();
		}

		AutoDestroy();
		yield return null;
	}
	void Update()
	{
		if(time < duration)
		{
			// Snaps to the target within one unit so the step cannot overshoot it for long.
			if (Vector3.Distance (this.transform.position,targePos) < 1f)
			{
				this.transform.position = targePos;
			}
			else
			{
                // The step scales with the frame time, so the bolt moves at a constant speed.
                this.transform.position += speed * Time.deltaTime * dir;
			}
			time += Time.deltaTime;
		}
	}

    void AutoDestroy()
    {
        Destroy(this.gameObject);
    }

}
