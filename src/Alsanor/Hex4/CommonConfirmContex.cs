/*
 * Carries the content of a confirm dialog. This covers the title, description and button labels,
 * an optional icon, number and profile sprite, close-button visibility, and the actions run on
 * confirm and on cancel. Reset returns it to an empty state so one instance can be refilled for
 * the next dialog.
 */
using UnityEngine;
using System;

namespace Alsanor.Hex4
{
    public class CommonConfirmContex : ICommonConfirm
    {
        public string descLabel
        {
            get;
            set;
        }

        public string btnLabel
        {
            get;
            set;
        }

        public string cancleBtnLabel
        {
            get;
            set;
        }

        public string titleLabel
        {
            get;
            set;
        }

        public Action callback
        {
            get;
            set;
        }

        public Action cancleCallBack
        {
            get;
            set;
        }

        public string icon
        {
            get;
            set;
        }

        public int num
        {
            get;
            set;
        }

        public Sprite profile
        {
            get;
            set;
        }

        public int state
        {
            get;
            set;
        }

        public bool showCloseBtn
        {
            get;
            set;
        }

        /// <summary>
        /// Nulls both callbacks so handlers from a previous dialog are not kept; state is not
        /// touched by Reset and keeps its last value.
        /// </summary>
        public void Reset()
        {
            callback = null;
            cancleCallBack = null;
            descLabel = string.Empty;
            btnLabel = string.Empty;
            titleLabel = string.Empty;
            icon = string.Empty;
            num = 0;
            cancleBtnLabel = string.Empty;
            profile = null;
            showCloseBtn = false;
        }
    }
}
