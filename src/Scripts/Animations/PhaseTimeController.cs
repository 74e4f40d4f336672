using UnityEngine;

namespace Assets.Scripts.Animations
{
	/// <summary>
	/// Phase of a timed animation, from 0 when created to 1 after the duration, for code that
	/// moves objects by hand frame by frame.
	/// </summary>
	public class PhaseTimeController
	{
		private readonly PhaseControllerTimerMode _timerMode;
		private readonly PhaseControllerWorkMode _workMode;
		private readonly float _duration;
		private readonly float _startTime;

		public PhaseTimeController(PhaseControllerTimerMode timerMode, PhaseControllerWorkMode workMode, float duration)
		{
			_timerMode = timerMode;
			_workMode = workMode;
			_duration = duration;
			_startTime = CurrentTime;
		}

		/// <summary>
		/// True until the duration has passed.
		/// </summary>
		public bool IsActive
		{
			get { return _workMode != PhaseControllerWorkMode.Once || Phase < 1f; }
		}

		/// <summary>
		/// Linear phase 0..1.
		/// </summary>
		public float Phase
		{
			get
			{
				if (_duration <= 0f)
				{
					return 1f;
				}
				return Mathf.Clamp01((CurrentTime - _startTime) / _duration);
			}
		}

		/// <summary>
		/// The phase eased in and out: laxity 0 is linear, 1 is a full smooth start and stop.
		/// Example: at phase 0.25, laxity 1 gives 0.156 and laxity 0 gives 0.25.
		/// </summary>
		public float getLaxitySlideFValue(float laxity)
		{
			var phase = Phase;
			var smooth = phase * phase * (3f - 2f * phase);
			return Mathf.Lerp(phase, smooth, Mathf.Clamp01(laxity));
		}

		private float CurrentTime
		{
			get { return _timerMode == PhaseControllerTimerMode.ScaledTime ? Time.time : Time.unscaledTime; }
		}
	}
}
