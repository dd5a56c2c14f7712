namespace PrtpIF
{
	/// <summary>
	/// PrtpIF自身が通知するエラーの種類
	/// </summary>
	internal enum PrtpErrorKind
	{
		/// <summary>不明なエラー</summary>
		E_UNKNOWN = 0x00006000,
	}
}
