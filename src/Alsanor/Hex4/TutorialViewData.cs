/*
 * Data bag for one tutorial step view; ArrowMediator's step listener receives one but ignores it.
 * position is a public field and every other member is an auto-property, so text, helpingHand and
 * the three string names stay null until assigned, while handIndex, delay and transparent default
 * to zero or false.
 */
using System;
using System.Collections.Generic;
using Alsanor.Utils.Math;

namespace Alsanor.Hex4
{
    public class TutorialViewData
    {
        public CharacterPosition position;

        public string text
        {
            get;
            set;
        }

        public IList<Vector2F> helpingHand
        {
            get;
            set;
        }

        public CharacterState characterState
        {
            get;
            set;
        }

        public String highlightButton
        {
            get;
            set;
        }

        public String highlightPanel
        {
            get;
            set;
        }

        public String specialMethod
        {
            get;
            set;
        }

        public int handIndex
        {
            get;
            set;
        }

        public float delay
        {
            get;
            set;
        }

        public bool transparent
        {
            get;
            set;
        }
    }

}
