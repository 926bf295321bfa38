/*
 * Maps each MessageSpeed value to the float that UiMessageBalloon stores in betweenTimeOneByOne
 * before it types out each page.
 */
namespace Elvezo
{
	public static class MeesageSpeedExt
	{
		//各速度によるフロート取得
		public static float ToSpeed(this MessageSpeed speed)
		{
			// A value that matches no case keeps this initial 0, the same result as BLUK.
			float speedRes = 0f;
			switch (speed) {
			case MessageSpeed.BLUK:
				speedRes = 0;
				break;
			case MessageSpeed.FAST:
				speedRes = 0.0025f;
				break;
			case MessageSpeed.LITTLE_FAST:
				speedRes = 0.005f;
				break;
			case MessageSpeed.NORMAL:
				speedRes = 0.025f;
				break;
			case MessageSpeed.SLOW:
				speedRes = 0.045f;
				break;
			case MessageSpeed.LINE:
				speedRes = 1;
				break;
			}

			return speedRes;
		}
	}
}
