using Hive.Application;
using Hive.InAppPurchases;
using Hive.IO;
using Hive.IO.DataProviders;
using Hive.IO.StorageFiles;
using Hive.LLSdk;
using Hive.Serializers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PolyArtbook.Serialization
{
	public class Player : StorageFileSingleton<Player>
	{
		public static event System.Action LightModeChanged;

		[JsonProperty( "utc" )]
		private DateTime _safeUtcNow;										// Если время пользователя вернули назад, оно блокируется до тех пор, пока не достигнет момента блокировки
		[JsonProperty( "bgm" )]
		private bool _bgmEnabled;											// Включена ли фоновая музыка
		[JsonProperty( "sfx" )]
		private bool _sfxEnabled;											// Включены ли звуковые эффекты
		[JsonProperty( "ttc" )]
		public bool TapticEnabled;											// Включен ли Taptic при нажатии на фрагменты
		[JsonProperty]
		private bool _lightMode = true;										// Режим отбражения темы (Светлая/Темная) по-умолчанию Светлая тема

		public int SharedCount;												// Количество сообщений, которых пользователь послал по поводу приложения, чтобы не спрашивать бесконечно
		public bool GameIsRated;											// Была ли оценка приложения
		public int RateUsCounter;
		public string RateUsAppVersion;

		public bool TutorialIsShown;										// Была ли показана обучалка
		public string CurrentArtwork;										// Работа, которая печатается в данный момент. Если работа закончена, то свойство - пустое - ""
		public int FinishedCount;											// Количество законченных работ

		public bool EcoMode;												// ЕсоМод - не обновляем всю галерею - полезно для слабых телефонов

		[JsonProperty( "bundles" )]
		private Dictionary<string, long> _unlockedBundles = new Dictionary<string, long>();	// Коллекция работ разблокированных с помощью IAP
		public BundleUnlockData LastUnlockedDailyBundle;									// Бандл, работы которого были разблокированы

		public string Version;												// Версия сериализованных данных

		public Hive.LLSdk.LLAnalyticsData VeltanoAnalyticsData = new Hive.LLSdk.LLAnalyticsData();		// Данные для счетчика аналитики SDK

		public Player()
		{
		}

		[JsonIgnore]
		public bool LightMode
		{
			get { return this._lightMode; }
			set
			{
				if ( this._lightMode != value )
				{
					this._lightMode = value;

					// Fires only on an actual change, so setting the same value twice raises no
					// event.
					if ( LightModeChanged != null )
						LightModeChanged();
				}
			}
		}

		public long GetBundleUnlockTime( string name )
		{
			if ( this._unlockedBundles.ContainsKey( name ) )
			{
				return this._unlockedBundles[name];
			}

			// Zero means the bundle was never unlocked.
			return 0;
		}

		/// <summary>
		/// Returns false and keeps the first time when the bundle is already unlocked.
		/// </summary>
		public bool UnlockBundle( string name, long date )
		{
			if ( this._unlockedBundles.ContainsKey( name ) )
			{
				return false;
			}

			this._unlockedBundles.Add( name, date );
			return true;
		}

		[JsonIgnore]
		public bool PremiumAccount
		{
			// Derived from store subscription state on each read, not saved with the player.
			get { return InAppProducts.SubscriptionActive; }
		}

		public override void ResetToDefault()												// Метод сбрасывает все пользовательские настройки к значениям по-умолчанию
		{
			// Resetting the safe clock to now discards any forward lock held from an earlier clock
			// setting.
			this._safeUtcNow  = DateTime.UtcNow;
			this._bgmEnabled  = true;
			this._sfxEnabled  = true;
			this.TapticEnabled = true;
		}

		[JsonIgnore]
		public DateTime SafeUtcNow
		{
			get
			{
				var now = DateTime.UtcNow;

				// Time only moves forward: if the clock was set back, the last seen moment is
				// returned until real time passes it.
				if ( now >= this._safeUtcNow )
				{
					this._safeUtcNow = now;
				}

				return this._safeUtcNow;
			}
		}

		[JsonIgnore]
		public bool BgmEnabled
		{
			get { return this._bgmEnabled; }
			set
			{
				this._bgmEnabled  = value;
				// Applied to the sound manager at once; the stored flag alone does not mute
				// anything.
				SoundManager.Instance.MuteMusic = !value;
			}
		}

		[JsonIgnore]
		public bool SfxEnabled
		{
			get { return this._sfxEnabled; }
			set
			{
				this._sfxEnabled  = value;
				SoundManager.Instance.MuteSfx = !value;
			}
		}

		protected override void OnAfterLoad()
		{
			base.OnAfterLoad();

			// Loaded data may set the theme without going through LightMode, so listeners are told
			// once after every load.
			if ( LightModeChanged != null )
			{
				LightModeChanged();
			}
		}
	}
}
