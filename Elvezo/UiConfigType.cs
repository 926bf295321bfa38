/*
 * Config control kinds; None is zero, then Button and Slider.
 */
namespace Elvezo {
	public enum UiConfigType {
		None,
		Button,
		Slider,
	}
}
