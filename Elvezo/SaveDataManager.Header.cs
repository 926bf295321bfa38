using System;

namespace Elvezo
{
	public partial class SaveDataManager
	{
		public partial class Header
		{
			/// <summary>
			/// ヘッダーから保存日時を取得する: the year, month, day, hour and minute that Make
			/// writes as five ints (seconds are not kept).
			/// </summary>
			/// <param name="outData">データを格納するパラメーター</param>
			public void Get( out DateTime outData )
			{
				int year = 0, month = 0, day = 0, hour = 0, minute = 0;
				Get( ref year );
				Get( ref month );
				Get( ref day );
				Get( ref hour );
				Get( ref minute );
				outData = new DateTime( year, month, day, hour, minute, 0 );
			}
		}
	}
}
