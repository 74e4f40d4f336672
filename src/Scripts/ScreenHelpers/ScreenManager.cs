/*
 * Keeps the player's chosen screen mode in CustomPlayerPrefs and reports which screen modes and
 * resolutions can be offered. The constructor loads the saved mode and warns when none is stored.
 * It also forces a 640x480 window when the current screen is at or below either minimum.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Screen = UnityEngine.Screen;

namespace Assets.Scripts.ScreenHelpers
{
	public class ScreenManager : SimpleSingleton<ScreenManager>
	{
		public const int MIN_ACCEPTED_WIDTH = 640;
		public const int MIN_ACCEPTED_HEIGHT = 480;
		const string KeyScreenMode = "screen_mode";
		private ScreenMode _currentMode;

		public ScreenManager()
		{
			Load();
		}

		public ScreenMode CurrentScreenMode
		{
			get
			{
				// WindowedFullScreen cannot be read back from Screen.fullScreen, so it comes from
				// the stored value; the other modes are read live from Unity.
				if (_currentMode == ScreenMode.WindowedFullScreen)
				{
					return _currentMode;
				}

				return Screen.fullScreen ? ScreenMode.FullScreen : ScreenMode.Windowed;
			}
		}

		public Resolution[] SupportedResolutions
		{
			get
			{
				List<Resolution> result = new List<Resolution>();

				foreach (var resolution in Screen.resolutions)
				{
					var currentRatio = resolution.width * 1.0f / resolution.height;

					var isCurrentResolution = resolution.width == Screen.width && resolution.height == Screen.height;

					// With 1.33 as the lower bound, 4:3 (1.333) passes and 16:9 (1.778) is just
					// under 1.78; 1280x1024 (1.25) fails.
					var isGoodRatio = currentRatio > 1.33f && currentRatio < 1.78f;

					// Example: 1280x720 has 921,600 pixels and passes, while 1024x576 has 589,824
					// and fails.
					var isEnoughHighRes = resolution.width * resolution.height > 700000;

					// The current resolution is kept whenever Screen.resolutions lists it, even if
					// it fails both filters.
					if (isCurrentResolution ||
						isGoodRatio && isEnoughHighRes)
					{
						result.Add(resolution);
					}
				}

				// Falls back to the current screen size, so callers never get an empty array.
				if (result.Count == 0)
				{
					result.Add(new Resolution
					{
						height = Screen.height,
						width = Screen.width
					});
				}

				return result.ToArray();
			}
		}

		IEnumerator ApplyWindowedFullScreenMode()
		{
			Screen.fullScreen = false;

			// Borders are removed only after a fixed-update step has passed since leaving full
			// screen.
			yield return new WaitForFixedUpdate();

			BorderlessOptions.QuickDisableBorders();
		}

		public void SaveScreenMode(ScreenMode mode)
		{
			_currentMode = mode;

			CustomPlayerPrefs.SetInt(KeyScreenMode, (int) mode);
		}

		private void Load()
		{
			_currentMode = ScreenMode.Undefined;
			if (CustomPlayerPrefs.HasKey(KeyScreenMode))
			{
				_currentMode = (ScreenMode)CustomPlayerPrefs.GetInt(KeyScreenMode);
			}
			switch (_currentMode)
			{
				case ScreenMode.Undefined:
					Debug.LogWarning("Screen mode is undefined");
					break;
				case ScreenMode.FullScreen:
					break;
				case ScreenMode.Windowed:
					break;
				case ScreenMode.WindowedFullScreen:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// The test uses <=, so a screen exactly 640 wide is also reset to a 640x480 window.
			if (Screen.width <= MIN_ACCEPTED_WIDTH || Screen.height <= MIN_ACCEPTED_HEIGHT)
			{
				Screen.SetResolution(MIN_ACCEPTED_WIDTH, MIN_ACCEPTED_HEIGHT, false);
			}
		}
	}
}
