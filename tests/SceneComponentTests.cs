/*
 * Instantiates scene components from Resources and checks how each one resizes its object after a
 * RectTransform size change. It also checks the LabelGlare pulse, the lifetime of a PopupMessage,
 * and how GridMatrix counts rows.
 */
using UnityEngine;
using Xunit;

namespace PolyArtbook.Tests
{
    public class SceneComponentTests
    {
        [Fact]
        public void ComponentsPlacedInScenesScaleGlareAndPopUp()
        {
            using var session = new Session();
            session.StartAtGallery();
            var rectScaler = Object.Instantiate(Resources.Load<RectObjectScaler>("RectObjectScaler"));
            rectScaler.referenceSize = new Vector2(100f, 100f);
            rectScaler.Transform.sizeDelta = new Vector2(200f, 50f);
            ((RectTransform)rectScaler.transform).sizeDelta = Vector2.one;
            Assert.Equal(new Vector3(2f, 0.5f, 1f), rectScaler.transform.localScale);

            var scrollContent = Object.Instantiate(Resources.Load<ScrollViewContent>("ScrollViewContent"), session.Find("Gallery").transform);
            var content = session.Get<RectTransform>("ScrollViewContent/_rectTransform");
            content.sizeDelta = new Vector2(100f, 500f);
            ((RectTransform)scrollContent.transform).sizeDelta = new Vector2(300f, 400f);
            Assert.Equal(new Vector2(300f, 500f), content.sizeDelta);

            var spriteScaler = Object.Instantiate(Resources.Load<SpriteScaler>("SpriteScaler"));
            spriteScaler.Transform.sizeDelta = new Vector2(30f, 40f);
            ((RectTransform)spriteScaler.transform).sizeDelta = Vector2.one;
            // The sprite scale copies the 30 by 40 inner size, with z 0.
            Assert.Equal(new Vector3(30f, 40f, 0f), spriteScaler.Sprite.scale);

            Object.Instantiate(Resources.Load<LabelGlare>("LabelGlare"));
            session.Wait(5.1f);
            // After 5.1 s the glare's x scale is expected to be 7/6, compared to one decimal
            // place.
            Assert.Equal(1f + 1f / 6f, session.Find("LabelGlare").transform.localScale.x, 1);

            var popup = PopupMessage.Create("Bought!", session.Find("Gallery").transform);
            Assert.Equal("Bought!", popup.GetComponentInChildren<TextLabel>().Text);
            session.Wait(1f);
            // One second in, the popup sits at x 0 to three decimals; two seconds later it has
            // been removed.
            Assert.Equal(0f, popup.transform.position.x, 3);
            session.Wait(2f);
            Assert.Null(session.Find("PopupMessage"));
        }

        [Fact]
        public void GridMatrixCountsTheRowsABigElementTakes()
        {
            var grid = new GridMatrix(3, 10);
            grid.AddElement(0, true);
            // A single element added with the flag true already accounts for two rows.
            Assert.Equal(2, grid.GetNumberOfRows());
        }
    }
}
