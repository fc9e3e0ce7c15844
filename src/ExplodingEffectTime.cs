/*
 * Holds tunable timings for gem explosion effects and camera shake, exposed through a static
 * Instance that each Awake overwrites, so it is null until some component has awakened.
 */
using UnityEngine;

public class ExplodingEffectTime : MonoBehaviour {
	static private ExplodingEffectTime _instance = null;
	
	//宝石爆炸时的效果延时
	public float gemCrashEffectDelay = 0.4f;
	
	//镜头抖动的延时
	public float shakeBaseDelay = 0.2f;

	//触发三种炸弹时，镜头震动的持续时间
	public float triBombShakeInterval = 0.1f;
	//触发双头的镜头震动持续时间
	public float doubleBombShakeInterval = 0.1f;
	//触发单个炸弹镜头的震动持续时间
	public float bombShakeInterval = 0.01f;

	//效果之间的间隔
	public float timeScale = 1f;

	//镜头震动的持续时间
	public float gemShakeDuration = 0.25f;
	
	public static ExplodingEffectTime Instance{
		get{
			return _instance;
		}
	}
	
	void Awake(){
		_instance = this;
	}
}
