/*
 * Two Unity property attributes: EnumLabelAttribute stores a label and may be placed on enums or
 * fields, while EnumFlagsAttribute carries no data.
 */
using System;

// 属性名表示用アトリビュート.
[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field)]
public class EnumLabelAttribute : UnityEngine.PropertyAttribute
{
	public string label;
	
	public EnumLabelAttribute(string label)
	{
		this.label = label;
	}
}

// フラグ表示用アトリビュート.
public class EnumFlagsAttribute : UnityEngine.PropertyAttribute
{
}
