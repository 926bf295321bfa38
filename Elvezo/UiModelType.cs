namespace Elvezo {
	/// <summary>
	/// 施設イベントの際に表示するモデルに関するenum
	/// </summary>
	public enum UiModelType {
		/// <summary>
		/// None is zero, the default for an unset model.
		/// </summary>
		None,
		Person,
		Monster,
		Weapon,
		Acce,
	}
}
