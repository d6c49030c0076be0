/*
 * Implements a pixel scratch area: a 60 by 30 mask texture on the GuaSprite material starts fully
 * opaque white, and dragging sets brush-shaped pixels to transparent while recording them in
 * blackPixel. When a drag ends, CheckFinsh fires OnGuaFinsh once the recorded share passes 80
 * percent. Reset restores the mask and re-arms the check, and Clear hides the sprite and disarms
 * it.
 */
using Qingame.Utils;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Dalnoro.Module
{
    public class GuaGuaLeTestGroup : IGameHotFixItemInterface
    {
        /// <summary>
        /// Opaque white template for the whole mask; Reset writes it back to undo all scratching.
        /// </summary>
        private Color[] colors = new Color[60 * 30];
        /// <summary>
        /// Scratched flags for each mask pixel, indexed x + y × 60.
        /// </summary>
        private bool[] blackPixel = new bool[60 * 30];

        private SpriteRenderer GuaSprite;
        private UIWidget widget;
        private Texture2D texture2D;
        /// <summary>
        /// Guards OnGuaFinsh so that it fires at most once between Reset calls.
        /// </summary>
        private bool isFinsh = false;

        public Action OnGuaFinsh;
        List<IntPair> brush;

        public override void Awake()
        {
            widget = transform.GetComponent<UIWidget>();
            GuaSprite = transform.Find("GuaSprite").GetComponent<SpriteRenderer>();

            for (int y = 0; y < colors.Length; y++)
            {
                colors[y] = new Color(1, 1, 1, 1);
            }
            texture2D = new Texture2D(60, 30);
            texture2D.SetPixels(colors);
            GuaSprite.material.SetTexture("_Mask", texture2D);
            texture2D.Apply();

            brush = new List<IntPair>();
            // Keeps offsets from -6 to 5 on each axis with x² + y² under 52; for example, (-6,-3)
            // gives 45 and is kept, while (-6,-4) gives 52 and is dropped.
            for (int x = -6; x < 6; x++)
            {
                for (int y = -6; y < 6; y++)
                {
                    if (x * x + y * y < 52)
                    {
                        brush.Add(new IntPair(x, y));
                    }
                }
            }
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onDrag -= OnDrag;
            UIEventListener.Get(gameObject).onDragStart -= OnDragStart;
            UIEventListener.Get(gameObject).onDragEnd -= OnDragEnd;

        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onDrag += OnDrag;
            UIEventListener.Get(gameObject).onDragStart += OnDragStart;
            UIEventListener.Get(gameObject).onDragEnd += OnDragEnd;
        }

        public void Reset()
        {
            GuaSprite.gameObject.SetActive(true);

            texture2D.SetPixels(colors);
            texture2D.Apply();

            for (int i = 0; i < blackPixel.Length; i++)
            {
                blackPixel[i] = false;
            }
            isFinsh = false;
        }

        public void Clear()
        {
            GuaSprite.gameObject.SetActive(false);
            isFinsh = true;
        }

        void CheckFinsh()
        {
            int count = 0;
            for (int i = 0; i < blackPixel.Length; i++)
            {
                if (blackPixel[i])
                {
                    count++;
                }
            }

            // For 1800 pixels, a share above 0.8 needs at least 1441 scratched pixels.
            if (((float)count / blackPixel.Length) > 0.8f && !isFinsh)
            {
                isFinsh = true;
                OnGuaFinsh?.Invoke();
            }
        }

        public override void OnDestory()
        {

        }

        public override void Start()
        {

        }

        /// <summary>
        /// Maps a screen position to mask pixel coordinates, taking local (0,0) as the widget's
        /// centre. For example, the left edge at vertical centre gives (0, 15); results can fall
        /// outside 0 to 59 and 0 to 29.
        /// </summary>
        IntPair CalcPixelTransfrom(Vector3 mousePosition)
        {
            var pos = UIManager.camera.ScreenToWorldPoint(mousePosition);
            var pos2 = widget.transform.InverseTransformPoint(pos);

            int x = (int)(((pos2.x + widget.width / 2) / widget.width) * 60);
            int y = (int)(((pos2.y + widget.height / 2) / widget.height) * 30);

            return new IntPair(x, y);
        }

        void OnDrag(GameObject gameObject, Vector2 detlta)
        {
            var p1 = CalcPixelTransfrom(Input.mousePosition);
            var p2 = CalcPixelTransfrom(Input.mousePosition + new Vector3(detlta.x, detlta.y, 0));


            // The stamp count is 0.03 per unit of dx + dy, clamped to 1 to 5. For example, a delta
            // of (100, 50) gives 4 stamps at 0, ¼, ½ and ¾ of the delta back from the mouse
            // position.
            int span = Mathf.Max((int)((detlta.x + detlta.y) * 0.03f), 1);
            span = Mathf.Min(5, span);
            float detlta2 = 1.0f / span;

            int count = 0;

            for (int index = 0; index < span; index++)
            {
                var centerPixel = CalcPixelTransfrom(Input.mousePosition - new Vector3(detlta.x, detlta.y, 0) * index * detlta2);

                for (int i = 0; i < brush.Count; i++)
                {
                    var brushPixel = centerPixel + brush[i];

                    // Brush pixels outside the texture are skipped, which keeps blackPixel indices
                    // within 0 to 1799.
                    if (brushPixel.x >= 0 && brushPixel.x < texture2D.width && brushPixel.y >= 0 && brushPixel.y < texture2D.height)
                    {
                        count++;
                        texture2D.SetPixel(brushPixel.x, brushPixel.y, new Color(1, 1, 1, 0));
                        blackPixel[brushPixel.x + brushPixel.y * 60] = true;
                    }
                }
            }
            // Apply runs once per drag event, after all stamps have been written.
            texture2D.Apply();


        }

        void OnDragStart(GameObject gameObject)
        {

        }

        void OnDragEnd(GameObject gameObject)
        {
            // Completion is checked only when a drag ends, not during it.
            CheckFinsh();
        }
    }
}
