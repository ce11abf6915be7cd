/*
 * Picks at most one notice board to show and reports the result on the event bus. Init loads the
 * profiles and keeps only active boards whose StartVersion equals the installed bundle version and
 * whose start day has arrived. SaveGameReceived then fills the list of seen ids, and
 * SaveGameLoaded runs ShowMenuIfRequired, which takes the first unseen board. If that board passes
 * the checks again, the popup opens; otherwise NoticeBoardClosed is published at once.
 * AcceptReward publishes NoticeBoardSeen followed by NoticeBoardClosed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cheftown2;


[Serializable]
public class NoticeBoardController : SubscribingBehaviour
{
	private const int HOUR = 3600;
	private const int DAY = 86400;

	public bool PotentialNoticeBoardsExist { get { return _allNoticeBoards != null && _allNoticeBoards.Count > 0; } }
	public static NoticeBoardController Instance { get { return GameController.Instance.NoticeBoardController; } }

	private List<NoticeBoard> _allNoticeBoards;
	/// <summary>
	/// Board picked by GetCurrentNoticeBoard, or null when no unseen board is in range;
	/// CompareVersions(), WindowDayOffset() and AcceptReward read its fields without a null check.
	/// </summary>
	private NoticeBoard       _noticeBoard;
	private NoticeBoardPopup  _popup;

	/// <summary>
	/// Profile ids read from the save; the list is created in Init, so Init must run before
	/// SaveGameReceived.
	/// </summary>
	private List<int>		  _noticeBoardsSeen;

	private GameProfile gameProfile;

	private Log logger = Log.GetLogger("NBC", new Color(0.41f, 0.45f, 0.86f));

	private bool IsTutorialSession { get { return TutorialController.Instance.IsRunning && !TutorialController.Instance.IsTutorialBeingSkipped; } }

	//============================================================= Public methods.
	#region Public Methods
	//=============================================================
	public void Init()
	{
		logger.D("Init");

		gameProfile = ApplicationController.Instance.GameProfile;
		_noticeBoardsSeen = new List<int>();

		GetNoticeBoards();
	}
	
	public void SaveGameReceived(JSONObject savegame)
	{
		JSONObject seen = savegame["user"].GetObjectField("noticeBoardsSeen", JSONObject.Type.ARRAY);
		
		// The list is replaced, not merged, so each save received overwrites the earlier seen ids.
		_noticeBoardsSeen.Clear();
		for(int i = 0; i < seen.Count; i++)
		{
			_noticeBoardsSeen.Add((int)seen[i].i);
		}

		logger.D("NoticeBoards seen: [{0}]", string.Join(", ", _noticeBoardsSeen.Select(x => x.ToString()).ToArray()));
	}
	
	public void SaveGameLoaded()
	{
        logger.D("SaveGameReceived");
		
		ShowMenuIfRequired();
	}

	private void GetCurrentNoticeBoard()
	{
		// FirstOrDefault on ints yields 0 when every board is seen or none passed the filter, and
		// 0 fails the range check below, which leaves _noticeBoard null.
		int chosenBoard = _allNoticeBoards
			.Select(nb => nb.ProfileId)
			.FirstOrDefault(id => !_noticeBoardsSeen.Contains(id));

		// Only ids from 100001 to 109999 are accepted; e.g. seen [100001] with boards [100001,
		// 100002] picks 100002.
		if(chosenBoard < 100001 || chosenBoard > 109999)
		{
			logger.D("[!] Chosen NoticeBoard:{0} is not in valid range.", chosenBoard);
			_noticeBoard = null;
			return;
		}
		
		_noticeBoard = _allNoticeBoards.FirstOrDefault(nb => nb.ProfileId == chosenBoard);

		logger.D("Chosen NoticeBoard: {0}", _noticeBoard != null ? _noticeBoard.ProfileId.ToString() : "null");
	}
	
	private void GetNoticeBoards()
	{
		var noticeBoards = gameProfile.GetAllProfiles<NoticeBoard>();
		var filteredProfiles = new List<int>();

		for(int i = 0; i < noticeBoards.Count; i++)
		{
			var board = noticeBoards[i];

			if(!board.IsActive)
			{
				continue;
			}

			if(!CompareVersions(board.StartVersion))
			{
				continue;
			}

			// A negative offset means the start day is still ahead in local time, so the board is
			// left out until Init runs again.
			if (WindowDayOffset(board.StartDate) < 0)
			{
				continue;
			}

			filteredProfiles.Add(board.ProfileId);
		}

		// Where keeps the order in which the profiles were returned, and that order decides which
		// unseen board is picked first.
		_allNoticeBoards = noticeBoards.Where(nb => filteredProfiles.Contains(nb.ProfileId)).ToList();
	}
	
	/// <summary>
	/// The board ShowMenuIfRequired would show now, or null.
	/// </summary>
	public NoticeBoard CurrentNoticeBoard { get { GetCurrentNoticeBoard(); return _noticeBoard; } }

	public void ShowMenuIfRequired()
	{
		logger.D("ShowMenuIfRequired:");

		GetCurrentNoticeBoard();

		if (ShouldDisplayMenu())
		{
			// Open notice board popup
			OpenPopup();
		}
		else
		{
			// ShouldDisplayMenu sometimes returns false even though we want a popup open (i.e. the game was opened on the same day as update) so this is the simplest way
			EventManager.EventBus.Publish<NoticeBoardClosed>(new NoticeBoardClosed(_noticeBoard == null ? 0 : _noticeBoard.ProfileId));
		}
	}

	public bool ShouldDisplayMenu()
	{
		if (_noticeBoard == null)
		{
			return false;
		}

		logger.D("<ShouldDisplayMenu> Correct ver:{0} Corrent date:{1}", CompareVersions(), IsAfterWindowOpen());
		// Version and date are checked again here, with the date compared against the current
		// server time rather than the time Init ran.
		return _noticeBoard != null
			&& CompareVersions()
			&& IsAfterWindowOpen();
	}
	
	bool CompareVersions()
	{
		return CompareVersions(_noticeBoard.StartVersion);
	}

	bool CompareVersions(string noticeBoardVersion)
	{
		// This is an exact string match, so "1.2" and "1.2.0" count as different versions.
		return CurrentBundleVersion.version == noticeBoardVersion;
	}

	private void OpenPopup()
	{
		// The popup object is fetched once and then reused, so later calls only swap in the board.
		if (_popup == null)
		{
			GameObject popupObject = MenuController.Instance.GetMenuObject(BaseMenu.GetPrefabPath<NoticeBoardPopup>(), true);
			_popup = popupObject.GetComponent<NoticeBoardPopup>();
		}
	
		_popup.SetBoard(_noticeBoard);
		_popup.OpenWithDelay(0.5f);
	}
	
	int WindowDayOffset()
	{
		return WindowDayOffset(_noticeBoard.StartDate);
	}

	int WindowDayOffset(double timedate)
	{
		// Both timestamps are shifted by the local offset in seconds, so calendar days are
		// compared in local time and not in UTC.
		double zoneBonus = Utility.GetTimeZoneOffsetInHours() * HOUR;

		// Last Window Date, corrected by TimeZone
		double adjustedStartDate = timedate + zoneBonus;
		DateTime adjustedWindowDateTime = Utility.UnixTimeStampToDateTime(adjustedStartDate);
		// Current date, as provided by servers, corrected by TimeZone
		double adjustedCurrentTime = ELVIVEX.Time.CurrentTimeServer + zoneBonus;
		DateTime currDateadjusted = Utility.UnixTimeStampToDateTime(adjustedCurrentTime);

		// This is a whole-day difference: a start adjusted to the 10th with now adjusted to the
		// 9th gives -1, and the same day gives 0.
		var windowDayDiff = (currDateadjusted.Date - adjustedWindowDateTime.Date).Days;
		logger.D("<WindowDayOffset> TZΔ={0} lastRewTmServer:{1} lastRewDate:{2} - currDate:{3} => dateDiff:{4}",
			zoneBonus,
			Utility.UnixTimeStampToDateTime(timedate),
			adjustedWindowDateTime.Date,
			currDateadjusted.Date,
			windowDayDiff
			);

		return windowDayDiff;
	}

	private bool IsAfterWindowOpen()
	{
		return WindowDayOffset() >= 0;
	}

	public void AcceptReward()
	{
		// Seen is always published before Closed.
		EventManager.EventBus.Publish<NoticeBoardSeen>(new NoticeBoardSeen(_noticeBoard.ProfileId, _noticeBoard.StartVersion, _noticeBoard.StartDate));
		EventManager.EventBus.Publish<NoticeBoardClosed>(new NoticeBoardClosed(_noticeBoard.ProfileId));
	}
	#endregion
	/// =============================================================
}
