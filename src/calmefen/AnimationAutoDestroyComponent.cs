/*
 * Destroys its GameObject once its animation ends: Start looks for an Animator first, then an
 * Animation component, and registers a destroy callback through UnityHelper; if it finds neither,
 * it logs an error.
 */
using UnityEngine;

namespace calmefen
{
	public class AnimationAutoDestroyComponent : MonoBehaviour 
	{
		void Start()
		{
			if(null != this.GetComponent<Animator>())
			{
				var animator = this.GetComponent<Animator>();
				UnityHelper.CallOnAnimationEnd(animator, ()=>{
					Object.Destroy(this.gameObject);
				});
			}else if(null != this.GetComponent<Animation>())
			{
				var animator = this.GetComponent<Animation>();
				UnityHelper.CallOnAnimationEnd(animator, ()=>{
					Object.Destroy(this.gameObject);
				});
			}
			else
			{
				Log.Error("AnimationAutoDestroyComponent error: not support type");
			}
		}
	}
}
