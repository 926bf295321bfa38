/*
 * Configures a trigger volume from placement data and reacts when the party's player enters it.
 * SetParameter must run first: it names and positions the object, stores the sound key and the
 * sound type, and resolves the district name. OnTriggerEnter then plays the key either as
 * background music or as a sound effect. It shows the district name as a feed message only when
 * that name differs from the one last recorded in UiCommon.
 */
using Elvezo;
using UnityEngine;

namespace Elvezo{
	public class BGMCollider : BaseMonoBehaviour{
		public string bgm;
		public string districtName;
		public BGMCOLLIDER_TYPE type;
		private BaseObjectParameter _param;

		public BaseObjectParameter param{
			get{
			if( _param == null ){
				_param = new BaseObjectParameter();
			}
			return _param;
		}
	set{
		_param = value;
	}
}

	/// <summary>
	/// パラメータのセットアップ
	/// </summary>
	/// <param name="objParam"></param>
	/// <param name="_comment3"></param>
	public void SetParameter( ref BGMColliderObjectParams objParam, string _comment3 = null ){
		base.tag = "BGMCollider";
		
		// A uniqueid of "-1" or empty counts as absent, and the object is then named after id when
		// id is not empty.
		if( objParam.uniqueid != "-1"
			&& objParam.uniqueid != string.Empty ){
			param.uniqueId	= objParam.uniqueid;
			base.name   = objParam.uniqueid;
		}else if( objParam.id != string.Empty ){
			base.name 		= objParam.id;
		}

		transform.position		= objParam.pos;
		transform.eulerAngles	= objParam.rot;
		transform.localScale	= objParam.scale;
		
		param.id		= objParam.id;
		param.uniqueId	= objParam.uniqueid;
		
		bgm = objParam.bgm;

		//地区名かドキュメントを表示するかどうか
		if ((!objParam.districtName.IsNullOrEmpty()) && (objParam.districtName != "-1"))
		{
			// The raw district key is replaced by the message text looked up for it. A key that is
			// empty or "-1" leaves districtName null, which disables the message on entry.
			ParameterManager.GetDistrictMessageData(objParam.districtName, out districtName);
		}
		else
		{
			districtName = null;
		}

		
		// soundType is cast directly, so a number outside the enum's named members is stored but
		// matches neither branch on entry.
		type = (BGMCOLLIDER_TYPE)objParam.soundType;
	}
		
	public void Update(){
	}
		
	private void OnTriggerEnter (Collider collider)
	{
		if (FieldPartyManager.IsPlayer(ref collider))
		{
			if (type == BGMCOLLIDER_TYPE.BGM_TOUCH)
			{
				SoundManager.PlayBGM(bgm, true, 0f, true, 1f, true, 0.5f, false, true);
			}
			else if(type == BGMCOLLIDER_TYPE.SE_TOUCH)
			{
				string sheetname = null;
				int id = 0;
				// For SE_TOUCH the bgm field is used as the sound-effect key and resolved to a cue
				// sheet and id; nothing plays if the lookup fails.
				if (Common.GetSEParameter(bgm, ref sheetname, ref id, true))
				{
					SoundManager.PlaySEWithSheet(sheetname, id, AudioPlayerCri.seCategory.seCategoryMain);
				}
			}

			//地区名
			if ((!districtName.IsNullOrEmpty()) && (UiCommon.DistrictName != districtName))
			{
				// The district is recorded even while an event is running. Re-entering the same
				// district afterwards shows no message, because the names already match.
				if (!EventManager.IsEvent)
				{
					GuiManager.ShowFeedMessage(districtName);
				}
				UiCommon.DistrictName = districtName;
			}
		}
	}
}
}
