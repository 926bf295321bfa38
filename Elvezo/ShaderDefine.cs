using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

namespace Elvezo
{
	/// <summary>
	/// シェーダ入力強制関係のユーティリティクラス
	/// </summary>
	public class ShaderDefine
	{
		//===========================
		// シェーダの種類
		public enum Category
		{
			/// <summary>
			/// The order matters. Each value indexes ShaderInfo.function, and each name is matched
			/// as a path segment of the shader name.
			/// </summary>
			Character,																// キャラクター
			Map,																	// マップ
			Effect,																	// エフェクト
			UI,																		// UI
			Common,																	// 共通
		}

		//===========================
		// シェーダ別優先順位のないビット単位機能分け(名前を強制で変更するための識別用の中身は自由)
		public enum Character : ulong																// キャラクター
		{
			/// <summary>
			/// Bits of the first hex field in the names of Character shaders.
			/// </summary>
			RimLight			= 1 <<  0,											// エッジライト
			StatusColor			= 1 <<  1,											// 状態異常色変更
			Facial				= 1 <<  2,											// 顔の色変更
			Alpha				= 1 <<  3,											// アルファテクスチャ
			EffectLightHigh		= 1 <<  4,											// エフェクトライト(高)
			MaskDraw			= 1 <<  5,											// マスク描画可能
		};

		//===========================
		// シェーダ別優先順位のないビット単位機能分け(名前を強制で変更するための識別用の中身は自由)
		public enum Map : ulong																		// マップ
		{
			LMapDistortion		= 1 <<  0,											// ライトマップの歪み
			/// <summary>
			/// Multi-bit entries are field masks. 3 &lt;&lt; 2 covers bits 2–3, which hold the
			/// Map_ReflectionRecieve values.
			/// </summary>
			ReflectionRecieve	= 3 <<  2,											// リフレクション受信
			VertexAnimation		= 1 <<  4,											// 頂点アニメーション
			ReflectionTexAlpha	= 1 <<  5,											// リフレクション受信
			MaskDrawEnable		= 1 <<  6,											// マスク描画可能
			/// <summary>
			/// 7 &lt;&lt; 7 covers bits 7–9, enough for the Map_Ground values 0–4.
			/// </summary>
			Ground				= 7 <<  7,											// 地面
			CircleFog			= 1 << 10,											// 円形フォグ
			VertexLMap			= 3 << 12,											// 頂点カラーでのライトマップ
		};

		//===========================
		// シェーダ別優先順位のないビット単位機能分け(名前を強制で変更するための識別用の中身は自由)
		public enum Effect : ulong																	// エフェクト
		{
			SoftParticle		= 1 <<  0,											// ソフトパーティクル
			LightProbes			= 1 <<  1,											// ライトプローブ
			RefractMode			= 3 <<  2,											// 屈折モード
			RefractAlpha		= 1 <<  4,											// 屈折アルファ
			RefractLength		= 1 <<  5,											// 屈折例
			EdgeFade			= 3 <<  6,											// モデルフェイドアウト
			NormalParticle		= 1 <<  8,											// 法線マップパーティクル
			CameraFade			= 1 <<  9,											// カメラフェイド
			DofParticle			= 1 << 10,											// 被写界深度パーティクル
			HeightFogCast		= 1 << 11,											// パーティクルからの高さフォグ
			Height0SoftParticle	= 3 << 12,											// 高さ０地点へのソフトパーティクル
			Erosion				= 1 << 14,											// 侵食
			MaterialProperty	= 1 << 15,											// マテリアルプロパティ
			Grab3D				= 1 << 16,											// グラブパスの3Dテクスチャ化(マスク描画時にのみ使用)
		};

		//===========================
		// シェーダ別優先順位のないビット単位機能分け(名前を強制で変更するための識別用の中身は自由)
		public enum UI : ulong																		// UI
		{
			Font				= 1 <<  5												// フォント
		};

		//===========================
		// シェーダ別優先順位のないビット単位機能分け(名前を強制で変更するための識別用の中身は自由)
		public enum Common : ulong																	// 共通
		{
			/// <summary>
			/// Bits 0–3 hold a Common_AlphaBlend value from 0 to 8. Compare the masked value rather
			/// than testing single bits.
			/// </summary>
			AlphaBlend				= 15 <<  0,										// アルファブレンドモード
			Lighting				=  7 << 12,										// ライティング
			VertexColor				=  1 << 15,										// 頂点カラー
			DepthBias				=  1 << 19,										// デプスバイアス
			UVSeparateControl		=  1 << 20,										// UVの独立操作
			UVDistortion			=  3 << 21,										// UV歪曲
			UVScroll				=  3 << 23,										// UVスクロール
			/// <summary>
			/// Bits 25–28 hold a Common_UVRotation value from 0 to 8.
			/// </summary>
			UVRotation				= 15 << 25,										// UV回転
			UVScale					=  1 << 29,										// UVスケール
			/// <summary>
			/// From here on the ul suffix is required; an int shift cannot produce bits at 31 and
			/// above.
			/// </summary>
			NormalMap				=  3ul << 30,									// 法線マップ
			Fog						=  1ul << 34,									// フォグ
			HeightFogRecieve		=  3ul << 35,									// 上昇フォグ
			Color					=  3ul << 37,									// カラー
			ReflectionCast			=  1ul << 40,									// リフレクションの影響
			EffectLight				=  3ul << 41,									// エフェクトライトの影響
			RealTimeShadowRecieve	=  7ul << 43,									// リアルタイムシャドウの影影響
			RealTimeShadowCast		=  3ul << 46,									// リアルタイムシャドウの影影響
		};

		/// <summary>
		/// Compare these with a masked GetFunction result. For example, GetFunction(shader,
		/// Category.Common, (ulong)Common.AlphaBlend) == (ulong)Common_AlphaBlend.Blend.
		/// </summary>
		public enum Common_AlphaBlend : ulong													// アルファブレンドモード
		{
			Opaque				= 0 <<  0,											// 不透明
			CutOut				= 1 <<  0,											// アルファカット
			Blend				= 2 <<  0,											// α：標準
			Add					= 3 <<  0,											// α：加算
			Sub					= 4 <<  0,											// α：減算
			Mul					= 5 <<  0,											// α：乗算
			Neg					= 6 <<  0,											// α：反転
			BlendAdd			= 7 <<  0,											// α：標準&加算
			CutBlend			= 8 <<  0,											// α：カットブレンド(アルファテスト対応シェーダ専用)
		};
		public enum Common_Lighting : ulong														// ライティング
		{
			off					=  0 << 12,											// なし
			Diffuse				=  1 << 12,											// フル(ライトマップ影響あり)
			Specular0			=  2 << 12,											// スペキュラー有り(向き依存)
			Specular1			=  3 << 12,											// スペキュラー有り(向き非依存)
		};
		public enum Common_Color : ulong														// カラー
		{
			off					=  0ul << 37,										// なし
			color1_mul_			=  1ul << 37,
			color1_overwrite_	=  2ul << 37,
			color2_overwrite_	=  3ul << 37,
		};
		public enum Common_HeightFogRecieve : ulong												// 上昇フォグ
		{
			off					=  0ul << 35,										// なし
			on_vertex_			=  1ul << 35,
			on_pixel_			=  2ul << 35,
		};
		public enum Common_UVRotation : ulong													// UV回転
		{
			off					=  0 << 25,											// なし
			on					=  1 << 25,											// 標準回転
			Auto_x4_			=  2 << 25,											// 自動回転(4倍時間)
			Auto_x2_			=  3 << 25,											// 自動回転(2倍時間)
			Auto_x1_			=  4 << 25,											// 自動回転
			Auto_x0_5_			=  5 << 25,											// 自動回転(0.5倍時間)
			Auto_x0_25_			=  6 << 25,											// 自動回転(0.25倍時間)
			Auto_x0_125_		=  7 << 25,											// 自動回転(0.125倍時間)
			rotation			=  8 << 25,											// 回転(_uvrparam.z)
		};
		public enum Common_UVDistortion : ulong													// UV歪曲
		{
			off					=  0 << 21,											// なし
			on					=  1 << 21,											// 標準歪曲
			on_RGB_				=  2 << 21,											// RGB歪曲
		};
		public enum Common_UVScroll : ulong														// UVスクロール
		{
			off					=  0 << 23,											// なし
			on					=  1 << 23,											// スクロール
			offset				=  2 << 23,											// スクロールオフセット(_uvsparam.zw)
		};
		public enum Common_EffectLight : ulong													// エフェクトライトの影響
		{
			off					=  0ul << 41,										// なし
			vertex				=  1ul << 41,										// 1ライト(頂点単位)
			pixel				=  2ul << 41,										// 1ライト(ピクセル単位)
		};
		public enum Common_RealTimeShadowRecieve : ulong										// リアルタイムシャドウの受信
		{
			off					= 0ul << 43,										// なし(デフォルト)
			vertex_LH			= 1ul << 43,										// ON_低(頂点)
			vertex_H			= 2ul << 43,										// ON_高(頂点)
			pixel_LH			= 3ul << 43,										// ON_低(ピクセル)
			pixel_H				= 4ul << 43,										// ON_高(ピクセル)
		}
		public enum Common_RealTimeShadowCast : ulong											// リアルタイムシャドウの投下
		{
			off					= 0ul << 46,										// なし(デフォルト)
			low					= 1ul << 46,										// ON_低
			high				= 2ul << 46,										// ON_高
		}

		public enum Effect_RefractMode : ulong													// 屈折モード
		{
			off					=  0 <<  2,											// なし
			vertex				=  1 <<  2,											// 頂点
			pixel				=  2 <<  2,											// ピクセル
		};
		public enum Effect_EdgeFade : ulong													// エネルギーフィールドモード
		{
			off					=  0 <<  6,											// なし
			on_low_				=  1 <<  6,											// ローポリゴンのキー合わせのバレを軽減するために追加
			on_high_			=  2 <<  6,											// ローポリゴンのキー合わせのバレを軽減するために追加
		};
		public enum Effect_Height0SoftParticle : ulong													// 高さ０地点へのソフトパーティクル
		{
			auto				=  0 << 12,											// 自動( QualitySettings.softParticlesにしたがって切替える )
			off					=  1 << 12,											// OFF
			on_pixel_			=  2 << 12,											// ON(ピクセルシェーダ)
			high				=  3 << 12,											// ON(MRT)
		};

		public enum Map_Ground : ulong														// 地面モード
		{
			off					=  0 <<  7,											// モードなし(地面描画なし)
			ground				=  1 <<  7,											// 草原地面
			sea					=  2 <<  7,											// 海面
			snowground			=  3 <<  7,											// 雪地面下地
			snowfoot			=  4 <<  7,											// 雪地面上部
		};
		public enum Map_ReflectionRecieve : ulong											// リフレクション受信
		{
			off					=  0 <<  2,											// なし
			on					=  1 <<  2,											// ON
			on_normalmap_		=  2 <<  2,											// ON
		};
		public enum Map_VertexLMap : ulong												// 頂点カラーでのライトマップ
		{
			off					=  0 << 12,											// なし
			auto				=  1 << 12,											// 自動
			on					=  2 << 12,											// 強制
		};

		private struct ShaderInfo
		{
			public bool elvezo;
			public ShaderDefine.Category category;
			public ulong[] function;
		}
		/// <summary>
		/// Cache keyed by full shader name; it is never cleared.
		/// </summary>
		private static Dictionary<string, ShaderInfo> shaderInfoList = new Dictionary<string, ShaderInfo>();

		/// <summary>
		/// Parses names of the form
		/// "Elvezo/[Sample/]&lt;Category&gt;/&lt;x&gt;_&lt;hex&gt;_&lt;hex&gt;[/...]".
		/// "Elvezo/Map/Foo_1F_3000" gives category Map, function[Map] = 0x1F and function[Common]
		/// = 0x3000.
		/// </summary>
		private static ShaderInfo GetShaderInfo( string name )
		{
			if( shaderInfoList.ContainsKey( name ) )
			{
				return shaderInfoList[name];
			}

			// One slot per Category. Slots that are not parsed stay 0, so tests on them return
			// false.
			int categoryArraySize = System.Enum.GetNames( typeof( Category ) ).Length;
			string shaderName = name;
			ShaderInfo info = new ShaderInfo();
			info.elvezo = false;
			info.category = Category.Common;
			info.function = new ulong[categoryArraySize];

			// Names without the prefix are cached with elvezo false, category Common and all-zero
			// functions.
			if( name.IndexOf( "Elvezo/" ) != 0 )
			{
				shaderInfoList.Add( shaderName, info );
				return info;
			}
			info.elvezo = true;

			bool isHit = false;
			name = name.Substring( name.IndexOf( "/" ) + 1 );
			// Only one "Sample/" level is skipped.
			if( name.IndexOf( "Sample/" ) == 0 )
			{
				name = name.Substring( name.IndexOf("/") + 1 );
			}
			for( int i = 0; i < categoryArraySize; i++ )
			{
				// Matching includes the trailing "/", so a name like "MapX/" does not match Map.
				if( name.IndexOf( System.Enum.GetName( typeof( Category ), i ) + "/" ) == 0 )
				{
					info.category = (Category)i;
					isHit = true;
					break;
				}
			}
			// A Elvezo shader with an unknown category is cached without any function bits.
			if( !isHit )
			{
				shaderInfoList.Add( shaderName, info );
				return info;
			}

			name = name.Substring( name.IndexOf( "/" ) + 1 );
			name = name.Substring( name.IndexOf( "_" ) + 1 );
			// Throws if an underscore is missing or the text is not hex. The entry is then not
			// cached, and the next call throws again.
			info.function[(int)info.category] = ulong.Parse( name.Substring( 0, name.IndexOf( "_" ) ), NumberStyles.HexNumber );

			name = name.Substring( name.IndexOf( "_" ) + 1 );
			// Anything after a "/" following the common field is ignored.
			if( name.IndexOf( "/" ) > 0 )
			{
				name = name.Substring( 0, name.IndexOf( "/" ) );
			}
			info.function[(int)Category.Common] = ulong.Parse( name, NumberStyles.HexNumber );

			shaderInfoList.Add( shaderName, info );
			return info;
		}

		/// <summary>
		/// シェーダがElvezoGraphicsかどうかを取得する
		/// </summary>
		public static bool IsElvezoShader( Shader shader )
		{
			return GetShaderInfo( shader.name ).elvezo;
		}

		/// <summary>
		/// 読み込んだシェーダのカテゴリを取得する
		/// </summary>
		public static Category GetCategory( Shader shader )
		{
			return GetShaderInfo( shader.name ).category;
		}

		/// <summary>
		/// 読み込んだシェーダのカテゴリを取得する
		/// </summary>
		public static Category GetCategory( Material material )
		{
			return GetCategory( material.shader );
		}

		/// <summary>
		/// 読み込んだシェーダの機能を取得する
		/// </summary>
		public static ulong GetFunction( Shader shader, Category category, ulong mask )
		{
			// Categories other than the shader's own, and Common, always give 0.
			return GetShaderInfo( shader.name ).function[(int)category] & mask;
		}

		/// <summary>
		/// 読み込んだシェーダの機能を取得する
		/// </summary>
		public static ulong GetFunction( Material material, Category category, ulong mask )
		{
			return GetFunction( material.shader, category, mask );
		}

		/// <summary>
		/// 読み込んだシェーダの機能が有効かどうか
		/// </summary>
		public static bool IsEnabled( Shader shader, Category category, ulong mask )
		{
			if( ( GetShaderInfo( shader.name ).function[(int)category] & mask ) != 0 ) return true;
			return false;
		}
		
		/// <summary>
		/// 読み込んだシェーダの機能が有効かどうか
		/// </summary>
		public static bool IsEnabled( Material material, Category category, ulong mask )
		{
			return IsEnabled( material.shader, category, mask );
		}

		/// <summary>
		/// 読み込んだシェーダがカラー描画を使うかどうか取得する
		/// </summary>
		public static bool HasColor( Shader shader )
		{
			if( IsEnabled( shader, Category.Common, (ulong)Common.VertexColor ) )	return true;
			return false;
		}

		/// <summary>
		/// 読み込んだシェーダがカラー描画を使うかどうか取得する
		/// </summary>
		public static bool HasColor( Material material )
		{
			return HasColor( material.shader );
		}

		/// <summary>
		/// 読み込んだシェーダがカラー描画を使うかどうか取得する
		/// </summary>
		public static bool HasColor( Renderer renderer )
		{
			// True if any material qualifies. An empty material array gives false.
			for( int i = 0; i < renderer.sharedMaterials.Length; i++ )
			{
				if( HasColor( renderer.sharedMaterials[i] ) ) return true;
			}
			return false;
		}

		/// <summary>
		/// 読み込んだシェーダが法線描画を使うかどうか取得する
		/// </summary>
		public static bool HasNormal( Shader shader )
		{
			if( IsEnabled( shader, Category.Common, (ulong)Common.NormalMap ) )		return true;
			if( IsEnabled( shader, Category.Common, (ulong)Common.Lighting ) )		return true;
			if( IsEnabled( shader, Category.Common, (ulong)Common.EffectLight ) )	return true;
			// Any shader whose category is not Map counts as using normals, including non-Elvezo
			// shaders, which fall under Common.
			if( GetCategory( shader ) != Category.Map )								return true;
			return false;
		}

		/// <summary>
		/// 読み込んだシェーダが法線描画を使うかどうか取得する
		/// </summary>
		public static bool HasNormal( Material material )
		{
			return HasNormal( material.shader );
		}
		
		/// <summary>
		/// 読み込んだシェーダが法線描画を使うかどうか取得する
		/// </summary>
		public static bool HasNormal( Renderer renderer )
		{
			for( int i = 0; i < renderer.sharedMaterials.Length; i++ )
			{
				if( HasNormal( renderer.sharedMaterials[i] ) ) return true;
			}
			return false;
		}

		/// <summary>
		/// 読み込んだシェーダが接線描画を使うかどうか取得する
		/// </summary>
		public static bool HasTangent( Shader shader )
		{
			if( IsEnabled( shader, Category.Common, (ulong)Common.NormalMap ) )		return true;
			return false;
		}

		/// <summary>
		/// 読み込んだシェーダが接線描画を使うかどうか取得する
		/// </summary>
		public static bool HasTangent( Material material )
		{
			return HasTangent( material.shader );
		}

		/// <summary>
		/// 読み込んだシェーダが接線描画を使うかどうか取得する
		/// </summary>
		public static bool HasTangent( Renderer renderer )
		{
			for( int i = 0; i < renderer.sharedMaterials.Length; i++ )
			{
				if( HasTangent( renderer.sharedMaterials[i] ) ) return true;
			}
			return false;
		}

		/// <summary>
		/// 読み込んだシェーダのテクスチャプロパティの名前
		/// </summary>
		public static string[] TexturePropertyName =
		{
			"_MainTex",
			"_BumpMap_Elvezo",
			"_SpecularMask",
			"_MapVextexAnimationTex",
		};
	}
}
