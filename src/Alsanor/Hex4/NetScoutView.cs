using System.Collections;
using System.Collections.Generic;
#if UNITY_WP8
using Windows.UI.Xaml.Controls;
#endif
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Strange.Mediators;
using Alsanor.Utils;
using Alsanor.Utils.Math;
#if UNITY_WP8
using ZXing.QrCode.Internal;
#endif

namespace Alsanor.Hex4
{
	public class NetScoutView : MediatableView, INetScoutView
	{
		public GameObject waitNode;
		public GameObject errorNode;
		public GameObject kickoutNode;
		public GameObject maintainNode;
		
		public event System.Action onRetry;
		public event System.Action onRestart;
		
		public UILabel errorLabel;

		private GameObject currentNode;
		private GameObject lastNode;

		bool isShowError = false;
		bool isNoHide = false;

		const string ANIMATION_STATE_TRIGGER_HIDE = "Hide";
		const string ANIMATION_STATE_TRIGGER_SHOW = "Show";
		
		protected bool _isAcceptInput = true;
		
		void Awake()
		{
			waitNode.SetActive(false);
			errorNode.SetActive(false);
			kickoutNode.SetActive(false);
			maintainNode.SetActive(false);

			isShowError = false;
			isNoHide = false;
		}
		
		public void OnRetry()
		{
			if (!LockUI(1.5f)) {
				return;
			}
			
			HideAll();
			if (onRetry != null)
				onRetry();
		}

		public void OnRestart()
		{
			if (!LockUI(1.5f)) {
				return;
			}
			
			isNoHide = false;
			HideAll();
			if (onRestart != null)
				onRestart();
		}

		public void OnQuitClick()
		{
			if (!LockUI(1.5f)) {
				return;
			}
			
			Application.Quit();
		}

		// 等待
		public void ShowWait()
		{
			if (isShowError || isNoHide)
				return;
			
			SwitchTo(waitNode);
	}

		// 网络错误
		public void ShowNetError(string errorText)
		{
		}

		// 您已被踢下线 - 不能再继续玩了
		public void ShowKickOut()
		{
		}

		public void ShowMaintain()
		{
		}

		public void HideAll()
		{
			if (isNoHide)
				return;
			
			isShowError = false;
			
			if (currentNode == null)
				return;
			SwitchTo(null);
		}

		public void SwitchTo(GameObject newNode) 
		{
			if (currentNode == newNode)
				return;
			
			StopAllCoroutines();
			
			if (lastNode != null)
				lastNode.SetActive(false);
			
			StartCoroutine(SwitchWindow(currentNode, newNode));
			
			lastNode = currentNode;
			currentNode = newNode;
		}
		
		IEnumerator SwitchWindow(GameObject oldNode, GameObject newNode)
		{
			if (newNode != null) {
				TriggerAnimation(newNode, ANIMATION_STATE_TRIGGER_SHOW);
			}
			
			if (oldNode != null) {
				TriggerAnimation(oldNode, ANIMATION_STATE_TRIGGER_HIDE);
				yield return new WaitForSeconds(0.5f);
				oldNode.SetActive(false);
			}
		}

		void ResetState(GameObject obj) {
			obj.transform.localScale = Vector3.one;
			UIWidget widget = obj.GetComponent<UIWidget>();
			if (widget) {
				widget.color = Color.white;
			}
		}

		void TriggerAnimation(GameObject obj, string trigger)
		{
			Animator animator = obj.GetComponent<Animator> ();
			if (animator == null)
				return;
			
			obj.SetActive(true);
			
			animator.ResetTrigger(ANIMATION_STATE_TRIGGER_HIDE);
			animator.ResetTrigger(ANIMATION_STATE_TRIGGER_SHOW);
			animator.SetTrigger(trigger);
		}
		
		protected bool LockUI(float delayTime = 1f)
		{
			if (_isAcceptInput) {
				_isAcceptInput = false;
				Invoke("ResetInput", delayTime);
				return true;
			}
			return false;			
		}
		
		private void ResetInput()
		{
			_isAcceptInput = true;
			
		}
	}
}
