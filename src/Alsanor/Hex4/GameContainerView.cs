/*
 * Game container view with no behavior beyond MediatableView and its interface.
 */
namespace Alsanor.Hex4 {
	using Alsanor.Strange.Mediators;
	using UnityEngine;

	public class GameContainerView : MediatableView, IGameContainerView {
	}
} //namespace
