/*
 * Feeds the game events from the event bus to the objectives subscribed to it, while the
 * component is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveUpdater : MonoBehaviour
{
	private readonly List<Objective> _objectives = new List<Objective>();
	/// <summary>
	/// Objectives to drop once they are completed.
	/// </summary>
	private readonly HashSet<Objective> _dropWhenCompleted = new HashSet<Objective>();
	private IDisposable _subscription;

	/// <summary>
	/// Every game event from now on updates the objective; with unsubscribeWhenCompleted it is
	/// dropped once complete. An objective already subscribed is not added twice.
	/// </summary>
	public void SubscribeObjectiveForUpdate(Objective objective, bool unsubscribeWhenCompleted)
	{
		if (!_objectives.Contains(objective))
		{
			_objectives.Add(objective);
		}
		if (unsubscribeWhenCompleted)
		{
			_dropWhenCompleted.Add(objective);
		}
		else
		{
			_dropWhenCompleted.Remove(objective);
		}
	}

	public void UnsubscribeObjective(Objective objective)
	{
		_objectives.Remove(objective);
		_dropWhenCompleted.Remove(objective);
	}

	void OnEnable()
	{
		_subscription = EventManager.EventBus.Receive<BaseGameEvent>().Subscribe(HandleEvent);
	}

	void OnDisable()
	{
		if (_subscription != null)
		{
			_subscription.Dispose();
			_subscription = null;
		}
	}

	/// <summary>
	/// Works on a copy, since an update may publish events that reach here again.
	/// </summary>
	private void HandleEvent(BaseGameEvent gameEvent)
	{
		foreach (Objective objective in _objectives.ToArray())
		{
			if (!objective.IsCompleted)
			{
				objective.Update(gameEvent);
			}
			if (objective.IsCompleted && _dropWhenCompleted.Contains(objective))
			{
				UnsubscribeObjective(objective);
			}
		}
	}
}
