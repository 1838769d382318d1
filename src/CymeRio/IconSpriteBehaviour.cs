/*
 * Shows or hides a sprite icon and, when it is tapped while visible, runs the action of the IARes
 * it is bound to. setIAResAction also registers this icon with that IARes, so each side holds the
 * other.
 */
using CymeRio;
using UnityEngine;

namespace CymeRio
{
    public class IconSpriteBehaviour : TapAble
    {
        private IARes ares;
        private SpriteRenderer sprenderer;
        public void Start()
        {
            sprenderer = GetComponent<SpriteRenderer>();
        }

        public void setIAResAction(IARes ares)
        {
            this.ares = ares;
            ares.setIconSprite(this);
            // Binding can happen before Start has run, so the renderer is fetched here as well;
            // show and hide do nothing until it exists.
            if (!sprenderer)
            {
                sprenderer = GetComponent<SpriteRenderer>();
            }
        }

        public void show()
        {
            if (sprenderer)
            {
                sprenderer.enabled = true;
            }
        }

        public void hide()
        {
            if (sprenderer)
            {
                sprenderer.enabled = false;
            }
        }
        public override void OnTap(Lean.LeanFinger finger)
        {

            // A disabled renderer also blocks taps, so hide() turns off interaction as well as
            // visibility.
            if (!sprenderer.enabled)
            {
                return;
            }

            if (ares != null)
                ares.doAction();
        }
    }
}
