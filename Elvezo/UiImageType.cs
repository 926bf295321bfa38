/*
 * Eight image kinds, Message at zero through ElvezoIcon at seven.
 */
using System;

namespace Elvezo {
	public enum UiImageType {
		Message,
		Battle,
		Result,
		Camp,
		Dot,
		Attribute,
		Weapon,
		ElvezoIcon,
	}
}
