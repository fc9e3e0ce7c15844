/*
 * Wireable view showing a character. It moves the character to a CharacterPosition after a delay,
 * taking a callback, and sets its expression once or repeatedly. It also refreshes the avatar from
 * character info, items, mini id and animation, and plays companion animations with an optional
 * loop.
 */
using System;
using System.Collections.Generic;
using Alsanor.Foundation.Json;
using Alsanor.Strange.Mediators;

namespace Alsanor.Hex4
{
    public interface ICharacterView : IWireableView
    {
        void SetCharacterPosition(CharacterPosition position, float delay, Action callback);
		void SetCharacterExpression(CharacterState state, bool once = false);
        void SetCompanionChargePosition(CharacterState state);

		void RefreshAvatar(ICharacterInfo avatar, List<int> items, int miniID, IAvatarAnimation animation);

		event Action PlayDefaultAnimation;

		void SetCompanionAnimation(List<int> gotItems, int miniID, IAvatarAnimation animation, bool isLoop);

		bool isFullSet { get; set; }

		int avatarID { get; set; }	
    }
}
