/*
 * Runs a single timed free-gift event. Once the event list has been read through
 * FreebieEventsExist, LoadState picks the last profile, opens a window starting at the current
 * server time, and starts the event only if that profile is active and not yet claimed. Setup arms
 * a timer that calls EndEvent when the window closes, and re-runs itself once after a game resume.
 * CollectReward adds each reward to storage, records the profile id locally and in the player's
 * achievements, publishes the claim, ends the event and then opens the stash screen on its
 * storage tab after a short delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ELVIVEX;
using Cheftown2;
using Time = ELVIVEX.Time;

using UniRx;

public class FreebieController : SubscribingBehaviour
{
	private readonly Log _logger = Log.GetLogger("FREEBIE", new Color(1.0f, 0.5f, 0.8f));

	/// <summary>
	/// Both times are set only in LoadState from the server time at load, so every load restarts
	/// the window.
	/// </summary>
	double _startTime;
	double _endTime;
	/// <summary>
	/// Copy of the player's claimed event ids; it stays null until LoadState runs.
	/// </summary>
	List<int> _collected;

	bool _ended;
	/// <summary>
	/// The armed end-of-window timer; a later Setup and EndEvent cancel it.
	/// </summary>
	IDisposable _endTimer;

	public static FreebieController Instance { get { return GameController.Instance.FreebieController; } }

	public FreebieEventProfile CurrentFreebieEvent { get; protected set; }

	public bool ShouldDisplayHudButton
	{
		get
		{
			return CurrentFreebieEvent != null && IsBeforeEndTime() && !_collected.Contains(CurrentFreebieEvent.ProfileId);
		}
	}

	public double RemainingTime
	{
		get
		{
			// Clamped at zero: with an end of 1000 and a current time of 1200, the result is 0
			// rather than -200.
			return _endTime - Time.CurrentTimeServer > 0 ? _endTime - Time.CurrentTimeServer : 0;
		}
	}

	List<FreebieEventProfile> _allEvents = new List<FreebieEventProfile>();

	#region Constructor

	public FreebieController()
	{
		_logger.D("<CTOR>");
	}

	#endregion

	#region Prop

	public bool FreebieEventsExist
	{
		get
		{
			// This is the only place _allEvents is filled, so this property must be read before
			// LoadState or no event is chosen.
			_allEvents = ApplicationController.Instance.GameProfile.GetAllProfiles<FreebieEventProfile>();
			_logger.D("FreebieEventsExist:{0}", _allEvents.Count > 0);
			return _allEvents.Count > 0;
		}
	}

	public double StartTime { get { return _startTime; } }

	public MapObjectProfile[] Rewards
	{
		get
		{
			if( CurrentFreebieEvent == null )
			{
				return new MapObjectProfile[0];
			}

			int rewardProfileLength = CurrentFreebieEvent.Rewards.Count;
			MapObjectProfile[] rewards = new MapObjectProfile[rewardProfileLength];
			for( int i = 0; i < rewardProfileLength; i++ )
			{
				rewards[i] = ApplicationController.Instance.GameProfile.GetProfileWithId( CurrentFreebieEvent.Rewards[i] ) as MapObjectProfile;
			}
			return rewards;
		}
	}

	#endregion

	#region Load

	public void LoadState()
	{
		_collected = new List<int>( GameState.Instance.PlayerState.Stats.Achievements.FreebieEventsCollected );

		_startTime = Time.CurrentTimeServer;
		_endTime = Time.CurrentTimeServer + 93600;

		// Only the last configured profile is considered; earlier ones are never started.
		CurrentFreebieEvent = _allEvents.LastOrDefault();

		if( CurrentFreebieEvent == null ) 
		{
			return;
		}

		if( !CurrentFreebieEvent.IsActive )
		{
			return;
		}

		if( _collected.Contains( CurrentFreebieEvent.ProfileId ) )
		{
			return;
		}

		_logger.D("<LOAD EVENTS> EV:{0} S:{1} E:{2} RewardCount:{3}", CurrentFreebieEvent.ProfileId, Utility.UnixTimeStampToDateTime( _startTime, false ).Date, Utility.UnixTimeStampToDateTime( _endTime, false ).Date, CurrentFreebieEvent.Rewards.Count );

		StartEvent();
	}

	#endregion

	#region Start

	void StartEvent()
	{
		_logger.D("<START>");

		Setup();

		EventManager.EventBus.Publish( new FreebieEventStarted() );
	}

	#endregion

	#region Setup

	void Setup()
	{
		_logger.D("<SETUP>");

		// Returning right after EndEvent means no timer is armed for a window that has already
		// passed.
		if( RemainingTime <= 0 )
		{
			EndEvent();
			return;
		}

		if( _endTimer != null ) _endTimer.Dispose();
		_endTimer = Utility.WaitForIt( ( float ) RemainingTime, delegate( long _ )
		{
			EndEvent();
		} );

		// Earlier subscriptions are dropped before the resume handler is added. That handler
		// re-runs Setup once, so the remaining time is recomputed after the game resumes.
		DisposeAll();

		subscribe( EventManager.EventBus.Receive<Cheftown2.GameResume>().Take( 1 ), delegate ( Cheftown2.GameResume _ )
		{
			Setup();
		} );
	}

	#endregion

	#region End

	void EndEvent()
	{
		_logger.D("<END>");

		_ended = true;
		// With the subscriptions and the timer dropped, a later resume no longer re-runs Setup
		// and the window's end does not come again.
		DisposeAll();
		if( _endTimer != null ) _endTimer.Dispose();

		EventManager.EventBus.Publish( new FreebieEventExpired() );
	}

	#endregion

	#region Time

	bool IsBeforeEndTime()
	{
		_logger.D("Is before end: {0}", Time.CurrentTimeServer < _endTime);
		return Time.CurrentTimeServer < _endTime;
	}

	#endregion

	#region ACTIONS

	public void CollectReward()
	{
		_logger.D("<COLLECT REWARD>");
		List<string> rewards = new List<string>();
		foreach( var reward in Rewards )
		{
			rewards.Add( StorageController.Instance.Add( reward.ProfileId ) );
		}

		// The local list hides the HUD button at once, and the achievement list keeps the claim in
		// the player's state.
		_collected.Add( CurrentFreebieEvent.ProfileId );
		GameState.Instance.PlayerState.Stats.Achievements.FreebieEventsCollected.Add( CurrentFreebieEvent.ProfileId );
		EventManager.EventBus.Publish( new FreebieRewardCollected( CurrentFreebieEvent.ProfileId, rewards.ToArray() ) );

		EndEvent();

		OpenStorage();
	}

	public void OpenStorage()
	{
		// The menu opens half a second after the call, once the claim has been published and the
		// event ended.
		Utility.WaitForIt( 0.5f, delegate( long _ ) 
		{
			CombinedStashMenu.Create().OpenWithTab( CombinedStashMenu.Tabs.Storage );
		} );
	}

	#endregion
}

public class FreebieRewardCollected : BaseGameEvent
{
	public readonly string[] Rewards;

	public FreebieRewardCollected( int profileId, string[] rewards ) : base( profileId )
	{
		// The array is copied, so later changes to the caller's array don't alter this event.
		Rewards = new List<string>( rewards ).ToArray();
	}

	public override String ToString()
	{
		return String.Format( "[<b>{0}</b> ID:{1} Rewards:{2} ]", GetType(), ProfileId, String.Join( ", ", Rewards.Select( x => x.ToString() ).ToArray() ) );
	}
}

public class FreebieEventExpired : BaseGameEvent { }
public class FreebieEventStarted : BaseGameEvent { }
