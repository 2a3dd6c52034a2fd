/*
 * Gallery banner whose "get now" button acts according to the banner's type. Create instantiates
 * the prefab from Resources under a parent and stretches it to the given width.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Tween;

namespace PolyArtbook
{
    public class Banner : UIBehaviour
    {
        /// <summary>
        /// Chosen per prefab in the inspector through _type.
        /// </summary>
        public enum Type
        {
            Subscribe,
            RewardPicture,
            GetPixelColorBook,
            GetPixelBuilder
        }

        [SerializeField]
        private Type                _type;

        [SerializeField]
        private RectTransform       _rectTransform;

        [SerializeField]
        private Button              _getNowButton;

        protected override void Start()
        {
            base.Start();

            // Subscribed once in Start; the lambda ignores the sender and args.
            _getNowButton.OnPressed += (object sender, EventArgs args) =>
                {
                    GetNow();
                };
        }

        private void GetNow()
        {
            // The Subscribe type opens the default subscribe dialog without a result callback.
            switch(_type)
            {
                case Type.Subscribe:
                    SubscribeDialog.Show(SubscribeDialog.Type.Default);
                    break;

                case Type.RewardPicture:
                    break;

                case Type.GetPixelColorBook:
                    break;

                case Type.GetPixelBuilder:
                    break;
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
        }

        public static Banner Create(Transform parent, float width)
        {
            // Only sizeDelta.x changes, so the height keeps the prefab's value. The size is set on
            // the serialized _rectTransform reference.
            var banner              = Instantiate(Resources.Load<Banner>("Prefabs/Gallery/Banner"), parent);
            var size                = banner._rectTransform.sizeDelta;
            size.x                  = width;
            banner._rectTransform.sizeDelta    = size;
                        
            return banner;
        }
    }
}
