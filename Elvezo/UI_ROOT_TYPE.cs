/*
 * Four UI root layers; BACK is zero and DEBUG is three.
 */
namespace Elvezo {
	public enum UI_ROOT_TYPE {
		BACK,
		BLUR,
		FRONT,
		DEBUG,
	}
}
