/*
 * A gallery cell previews one artwork's puzzle and, when pressed, opens that artwork in gameplay
 * once any lock is cleared. SetArtworkData loads the saved mesh state and draws the puzzle with
 * its progress. When the puzzle is fully painted it also builds two polygon frames. UpdateData
 * then shows or hides the premium, social-link and video labels. The press handler reads those
 * label states to choose between a premium dialog, a social dialog, a rewarded video and direct
 * entry; the unlocking paths create and save the mesh state before switching.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Hive;
using Hive.IO.StorageFiles;
using PolyArtbook.Serialization;
using Tween;

namespace PolyArtbook
{
	public class PreviewButton : UIBehaviour
	{
		[SerializeField]
		private Puzzle _puzzle;
		[SerializeField]
		private Button _button;
		[SerializeField]
		private LineRenderer _frame0;
		[SerializeField]
		private LineRenderer _frame1;
		[SerializeField]
		private GameObject _labelRoot;
		[SerializeField]
		private tk2dSprite _premiumLabel;
		[SerializeField]
		private VideoLabel _videoLabel;
		[SerializeField]
		private tk2dSprite _socialLinkLabel;
		[SerializeField]
		private GameObject _newLabel;

		/// <summary>
		/// This is a weighted table of frame corner counts with 40 entries: twelve fours, eight
		/// fives and a single twelve, so simple shapes come up far more often.
		/// </summary>
		private static int[] _numberOfCornersArray = {
			4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 5, 5, 6, 6, 6, 6, 6, 6, 7, 7, 7, 7, 7, 8, 8, 8, 8, 9,
			9, 10, 11, 12
		};

		private float _rotationTime;
		private Gameplay.Data _data;
		private ArtworkData _artworkData;
		/// <summary>
		/// It starts at 1 so that RotateFrames divides by a non-zero count even before CreateFrame
		/// has chosen a shape.
		/// </summary>
		private int _numberOfCorners = 1;

		/// <summary>
		/// This is true only when both renderers are assigned and the first is active in the
		/// hierarchy, which CreateFrame sets.
		/// </summary>
		public bool HasFrame
		{
			get
			{
				return _frame0 != null && _frame1 != null && _frame0.gameObject.activeInHierarchy;
			}
		}

		protected override void Awake()
		{
			_button.OnPressed += (sender, args) => TrySwitchToGameplay();
		}

		/// <summary>
		/// The lock checks run in order: premium, then social link, then video counter. Only the
		/// first match decides, and an artwork with no lock goes straight in.
		/// </summary>
		private void TrySwitchToGameplay()
		{
			if (PremiumImage)
			{
				if (AdsHelper.HasRewardedVideo)
				{
					OpenPremiumContentDialog.Show(_data, (sender, result) =>
					{
						// Any result not listed leaves the button as it was.
						switch (result)
						{
							case "SHOW_VIDEO":
								// The mesh state is created on demand when no progress was saved,
								// so the unlock flag has somewhere to be stored and saved.
								if (_data.MeshStateData == null)
								{
									_data.MeshStateData = MeshStateData.Create(_data.ArtworkData);
								}

								_data.MeshStateData.Unlocked = true;
								_data.Save();
								SwitchToGameplay();
								break;
							// This result enters without setting Unlocked or saving.
							case "SHOW_SUBSCRIPTION_DIALOG":
								SwitchToGameplay();
								break;
						}
					});
				}
				else
				{
					// With no rewarded video available, only a completed subscription of any
					// length opens the artwork.
					SubscribeDialog.Show(SubscribeDialog.Type.Default, (sender, result) =>
					{
						switch (result)
						{
							case "WEEK_SUBSCRIPTION":
							case "MONTH_SUBSCRIPTION":
							case "YEAR_SUBSCRIPTION":
								SwitchToGameplay();
								break;
						}
					});
				}
			}
			else if (SocialLinkImage)
			{
				SocialDialog.Show(_data.ArtworkData.SocialLink, (dialog, result) =>
				{
					if (result == "POSITIVE")
					{
						if (_data.MeshStateData == null)
						{
							_data.MeshStateData = MeshStateData.Create(_data.ArtworkData);
						}

						_data.MeshStateData.Unlocked = true;
						_data.Save();
						SwitchToGameplay();
					}
				});
			}
			else if (_videoLabel.Locked)
			{
				AdsHelper.ShowRewaredVideoOrMessage("Gallery", result =>
				{
					if (result)
					{
						var state = _data.MeshStateData;
						var data = _data.ArtworkData;

						if (state == null)
						{
							state = MeshStateData.Create(data);
							_data.MeshStateData = state;
						}

						// Each watched video lowers the remaining count by one. For example, with
						// data.Locked at 3, the first video leaves 2 and the label reads 1/3;
						// entry happens only when the count reaches 0.
						--state.Locked;
						_videoLabel.SetCounter(state.Locked, data.Locked);
						_data.Save();

						if (!_videoLabel.Locked)
						{
							SwitchToGameplay();
						}

						// This is reported for every watched video, not only the final one.
						Analytics.AdsIsWatch(data.Name);
					}
				});
			}
			else
			{
				SwitchToGameplay();
			}
		}

		private void SwitchToGameplay()
		{
			// A press spins the frames a full turn in one second while gameplay takes over.
			RotateFrames(true);
			StorageFileSingleton<Player>.Instance.CurrentArtwork = _data.ArtworkData.Name;
			Gameplay.Switch(gameObject.scene, _data);
		}

		public void SetArtworkData(ArtworkData artwork, bool gallery, Vector2 sizeDelta)
		{
			// The result may be null when nothing was saved for this name; later steps treat null
			// as untouched progress.
			var data = Serializable<MeshStateData>.Load(artwork.Name);

			_data.ArtworkData = artwork;
			_data.MeshStateData = data;
			name = artwork.Name;

			// After the mesh is assigned, a big artwork gets a cell twice the base size and a
			// collider radius of 450 instead of 225.
			_puzzle.Mesh = artwork.Mesh;

			(transform as RectTransform).sizeDelta = Gallery.CELL_SIZE * (artwork.Big ? 2f : 1f);
			(_button.Collider as CircleCollider2D).radius = artwork.Big ? 450f : 225f;

			// Surprise artworks show unpainted areas in a dark opaque colour, while the others
			// leave them fully transparent.
			_puzzle.EmptyColor = artwork.Surprise ? new Color(0.045f, 0.045f, 0.135f) : new Color(1f, 1f, 1f, 0f);
			// The puzzle is fitted to the given size less 100 on each axis, so 500×500 becomes
			// 400×400.
			_puzzle.Postprocess(sizeDelta - Vector2.one * 100f);

			if (data != null)
			{
				// Saved state is checked against the current mesh before its progress is applied.
				data.Validate(artwork.Mesh);
				_puzzle.ApplyProgress(data.Progress);

				if (_puzzle.IsFullyPainted)
				{
					// The frame radius is 480 only for a big artwork shown in the gallery,
					// otherwise 200.
					CreateFrame(artwork.Big && gallery ? 480f : 200f);
				}
			}

			UpdateData();
		}

		public void UpdateData()
		{
			var state = _data.MeshStateData;
			var data = _data.ArtworkData;

			// Nothing is refreshed until artwork data has been set.
			if (data != null)
			{
				// For a premium account the video counter is set to zero. Otherwise a missing
				// saved state means the full lock count still remains.
				if (!StorageFileSingleton<Player>.Instance.PremiumAccount)
				{
					if (state != null)
					{
						_videoLabel.SetCounter(state.Locked, data.Locked);
					}
					else
					{
						_videoLabel.SetCounter(data.Locked, data.Locked);
					}
				}
				else
				{
					_videoLabel.SetCounter(0, 0);
				}

				// The premium lock applies only to premium artwork for a non-premium player that
				// has not been unlocked, while the social-link lock ignores the account type.
				PremiumImage = data.Type == ArtworkType.Premium && !StorageFileSingleton<Player>.Instance.PremiumAccount
				               && (state == null || !state.Unlocked);
				SocialLinkImage = !string.IsNullOrEmpty(data.SocialLink) && (state == null || !state.Unlocked);
				_labelRoot.SetActive(PremiumImage || SocialLinkImage || _videoLabel.Locked);
			}
		}

		/// <summary>
		/// The lock flags are stored as the active state of the label objects, so what the labels
		/// show and what the press logic reads always match.
		/// </summary>
		private bool PremiumImage
		{
			get
			{
				return _premiumLabel.gameObject.activeSelf;
			}
			set
			{
				_premiumLabel.gameObject.SetActive(value);
			}
		}

		private bool SocialLinkImage
		{
			get
			{
				return _socialLinkLabel.gameObject.activeSelf;
			}
			set
			{
				_socialLinkLabel.gameObject.SetActive(value);
			}
		}

		public bool NewLabel
		{
			get
			{
				return _newLabel.gameObject.activeSelf;
			}
			set
			{
				_newLabel.gameObject.SetActive(value);
			}
		}

		public static PreviewButton Create(Transform parent)
		{
			return Instantiate(Resources.Load<PreviewButton>(Prefabs.PreviewButton), parent);
		}

		public static RectTransform CreatePlaceholder(Transform parent)
		{
			// This creates a bare RectTransform under the parent, with no preview content.
			var rt = new GameObject("placeHolder").AddComponent<RectTransform>();
			rt.SetParent(parent);

			return rt;
		}

		private static int GetNumberOfCorners()
		{
			return _numberOfCornersArray[Help.Random.Next(0, _numberOfCornersArray.Length)];
		}

		public void CreateFrame(float radius)
		{
			_frame0.gameObject.SetActive(true);
			_frame1.gameObject.SetActive(true);
			_numberOfCorners = GetNumberOfCorners();
			CreateFramePolygon(_frame0, radius, _numberOfCorners);
			CreateFramePolygon(_frame1, radius, _numberOfCorners);
			// Turning the first frame by half a corner angle offsets the two identical polygons so
			// their corners do not coincide; with 4 corners that is 45 degrees.
			_frame0.transform.Rotate(0f, 0f, 360f / _numberOfCorners / 2f);
			// This time is drawn once per frame creation and used by the idle RotateFrames calls.
			_rotationTime = Help.Random.Next(2, 4);
		}

		/// <summary>
		/// This builds a regular polygon centred on the origin, starting on the positive x axis,
		/// with the last point repeating the first to close the outline. For example, 4 corners at
		/// radius 200 give (200,0), (0,200), (-200,0), (0,-200) and (200,0).
		/// </summary>
		private void CreateFramePolygon(LineRenderer frame, float radius, int numberOfCorners)
		{
			var positions = new Vector3[numberOfCorners + 1];
			var delta = 2f * Mathf.PI / numberOfCorners;

			for (var i = 0; i <= numberOfCorners; ++i)
			{
				positions[i].x = Mathf.Cos(i * delta) * radius;
				positions[i].y = Mathf.Sin(i * delta) * radius;
				positions[i].z = 0f;
			}

			frame.positionCount = numberOfCorners + 1;
			frame.SetPositions(positions);
		}

		public void RotateFrames(bool pressed = false)
		{
			if (_frame0 == null || _frame1 == null)
			{
				return;
			}

			// An idle call turns the frames by one corner angle over the random time, such as 90
			// degrees for a square, while a press turns them a full 360 degrees in one second. The
			// two frames spin in opposite directions.
			var deltaAngle = 360f * Vector3.forward.normalized / (pressed ? 1f : _numberOfCorners);
			var time = pressed ? 1f : _rotationTime;
			_frame0.transform.RunTween(new RotationBy(deltaAngle, time, Space.Self));
			_frame1.transform.RunTween(new RotationBy(-deltaAngle, time, Space.Self));
		}
	}
}
