/*
 * Connects injected companion signals to an ICharacterView. Listeners are added in OnRegister and
 * removed in OnRemove, the view's PlayDefaultAnimation event is hooked in WireUp and unhooked in
 * TearDown, and each signal is forwarded to a view or companion call. Game end sends the character
 * off screen and marks it hidden, which blocks charge-position moves while _isVisible is false.
 */
using System;

namespace Alsanor.Hex4
{
		public class CharacterMediator : OrientatedMediator<ICharacterView>
		{
				/// <summary>
				/// Gates SetCompanionChargePosition; false by default and reset to false on game
				/// end.
				/// </summary>
				bool _isVisible;
				public CharacterMediator ()
				{
				}

				[Inject]
				public ShowCompanionCharacterSignal showCompanionAtPositionSignal { get; set; }
				[Inject]
				public SetCompanionCharacterStateSignal setCompanionCharacterStateSignal { get; set; }
				[Inject]
				public SetCompanionCharacterAnimationSignal setCompanionCharacterAnimationSignal { get; set; }
				[Inject]
				public GameEndedSignal gameEnded { get; set; }
				[Inject]
				public ITutorial tutorial { get; set; }
				[Inject]
				public IUser user { get; set; }

				[Inject]
				public ICharacterInfoList avatarInfoList { get; set; }
				[Inject]
				public IAvatarItemDic avatarItemDic { get; set; }
				[Inject]
				public IAvatarAnimationList animationList { get; set; }
				[Inject]
				public ICompanion companion{get;set;}


				public override void OnRegister ()
				{
						// Each AddListener here has a matching RemoveListener in OnRemove, so a
						// removed mediator receives no further signals.
						showCompanionAtPositionSignal.AddListener (OnShowCompanionCharacter);
						setCompanionCharacterStateSignal.AddListener (SetCompanionCharacterState);
						setCompanionCharacterAnimationSignal.AddListener (SetCompanionCharacterAnimation);
						gameEnded.AddListener(OnGameEnded);

						base.OnRegister ();
				}

				public override void OnRemove ()
				{
						showCompanionAtPositionSignal.RemoveListener (OnShowCompanionCharacter);
						setCompanionCharacterStateSignal.RemoveListener (SetCompanionCharacterState);
						setCompanionCharacterAnimationSignal.RemoveListener (SetCompanionCharacterAnimation);
						gameEnded.RemoveListener (OnGameEnded);

						base.OnRemove ();
				}

				protected override void WireUp ()
				{
						view.PlayDefaultAnimation += HandlePlayDefaultAnimation;
						base.WireUp ();
				}

				protected override void TearDown ()
				{
						view.PlayDefaultAnimation -= HandlePlayDefaultAnimation;
						base.TearDown ();
				}

				private void OnGameEnded ()
				{
						// Moves the view with no delay, so CharacterView slides at once when
						// active; the expression is then reset to idle.
						view.SetCharacterPosition (CharacterPosition.off, 0.0f, null);
						view.SetCharacterExpression (CharacterState.idle);
						_isVisible = false;
				}

				/// <summary>
				/// Forwards position, delay and callback unchanged; CharacterView acts only when
				/// delay is 0 and it is active in the hierarchy, otherwise it neither moves nor
				/// runs the callback.
				/// </summary>
				void OnShowCompanionCharacter (CharacterPosition position, float delay, Action callback)
				{
						// initial state
						view.SetCharacterPosition (position, delay, callback);

				}

				void SetCompanionCharacterState (CharacterState state, bool playOnce)
				{
						view.SetCharacterExpression (state, playOnce);
						// The expression always changes; the slide to the charge position happens
						// only outside an active tutorial and while visible.
						if (!tutorial.isActive&&_isVisible) {
							view.SetCompanionChargePosition (state);
						}
				}

				void SetCompanionCharacterAnimation (string state, bool isLoop)
				{
					// Only records the state on the companion; isLoop is not passed on.
					companion.currentState = state;
				}

				private void HandlePlayDefaultAnimation ()
				{
				}
		}
}
