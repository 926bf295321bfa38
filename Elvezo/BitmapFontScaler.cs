/*
 * Scales this object's transform evenly so that text from a bitmap font built at one size shows at
 * a chosen size; the factor is the wanted size divided by the build size.
 */
using UnityEngine;

namespace Elvezo
{
[DisallowMultipleComponent()]
public class BitmapFontScaler : MonoBehaviour
{
    private Transform myTransform;

	#region フォントの設定

	[SerializeField]
	[Header("ビットマップフォント生成時の元サイズ")]
	private float bitmapFontSize = 32;
	[SerializeField]
	[Header("表示したいフォントサイズ")]
	private float fontSize = 32;

	#endregion

    #region アクセサーを定義

    /// <summary>
    /// Hides Component.transform with a getter that looks the Transform up once and then reuses the
    /// cached reference.
    /// </summary>
    public new Transform transform
    {
        get
        {
            if (myTransform == null)
            {
                myTransform = GetComponent<Transform>();
            }
            return myTransform;
        }
    }

	public float FontScale
	{
		set
		{
				fontSize = value;
				UpdateScale();
		}
		get { return fontSize; }
	}

	#endregion

	#region スケールアップデート

	/// <summary>
	/// Both sizes must be positive, or the scale becomes zero. For example, fontSize 48 over
	/// bitmapFontSize 32 gives 1.5 on every axis. This runs only from the FontScale setter, so
	/// serialized values have no effect until that setter is called.
	/// </summary>
	private void UpdateScale()
	{
		float newScale;
		if(FontScale <= 0 || bitmapFontSize <= 0)
		{
			newScale = 0;
		}
		else
		{
			newScale = FontScale / bitmapFontSize;
		}
		transform.localScale = new Vector3(newScale, newScale, newScale);
	}

	#endregion

}
}
