/*
 * Settings for a confirmation dialog: description, button, cancel and title labels, confirm and
 * cancel callbacks, icon name, profile sprite, number, state and close-button flag, plus Reset.
 */
using UnityEngine;

namespace Alsanor.Hex4
{
	public interface ICommonConfirm
	{

        string descLabel {get; set;}
        string btnLabel {get; set;}
		string cancleBtnLabel {get; set;}
        string titleLabel {get; set;}

        System.Action callback {get; set;}
		System.Action cancleCallBack {get;set;}
		string icon {get;set;}
        Sprite profile {get; set;}

        int num {get; set;}

        int state {get;set;}

        void Reset();

        bool showCloseBtn { get;set;}   
	}
}
