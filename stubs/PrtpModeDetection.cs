// 代替: 製品のビューモード判定モジュール PrtpModeDetection (PCのタグの代わりにレジストリのVRLP値 Mode, Animation を読む)
using System;
using Microsoft.Win32;

namespace PrtpModeDetection
{
	/// <summary>フレームカットの処理の重さ</summary>
	public enum ModeBehavior
	{
		LOW,
		MIDDLE,
		HIGH,
	}

	/// <summary>
	/// 判定したモードを処理の重さに直す
	/// </summary>
	public static class PrtpMode
	{
		public static ModeBehavior GetMode()
		{
			int mode = ModeManager.ReadValue("Mode");
			if (3 <= mode)
			{
				return ModeBehavior.HIGH;
			}
			return (2 == mode) ? ModeBehavior.MIDDLE : ModeBehavior.LOW;
		}
	}

	/// <summary>
	/// モードタグとアニメタグで判定する
	/// </summary>
	public class ModeManager
	{
		/// <summary>判定通知</summary>
		public delegate void DetectedEventHandler(int index, bool canAnimation);
		public event DetectedEventHandler Detected;

		#region fields
		private int m_mode = 0;
		private bool m_canAnimation = false;
		#endregion

		/// <summary>モードタグで判定</summary>
		public void ModeDetection()
		{
			m_mode = ReadValue("Mode");
			OnDetected();
		}

		/// <summary>アニメタグで判定</summary>
		public void AnimationDetection()
		{
			m_canAnimation = ReadValue("Animation") != 0;
			OnDetected();
		}

		/// <summary>判定したモード</summary>
		public int GetMode()
		{
			return m_mode;
		}

		private void OnDetected()
		{
			if (null != Detected)
			{
				Detected(m_mode, m_canAnimation);
			}
		}

		/// <summary>VRLPキーの値(無ければ0)</summary>
		internal static int ReadValue(string name)
		{
			RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sony Corporation\VRLP");
			object val = (key == null) ? null : key.GetValue(name);
			return (val == null) ? 0 : int.Parse(val.ToString());
		}
	}
}
