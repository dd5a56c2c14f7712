namespace PrtpIF
{
	/// <summary>
	/// スタートイベント用の引数(今は無し)
	/// </summary>
	internal class MakeStartEventArgs
	{
	}
}
