using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace QualeTor
{
    // A native class for holding GUIWidget(s).
    public class GUIWidgetProperties
    {
        public Rectangle sourceArea;                // The portion of the 2D texture we draw from.
        public Vector2 originRelativeToSource;       // Texture relative origin. 
                                                    // Requires calculation, because of the way DrawIndexedPrimitives
                                                    // passes coords etc.  Also allows for rotatio, scale.

        public GUIWidgetProperties()
        {
            sourceArea = new Rectangle();
            originRelativeToSource = new Vector2();
        }

        public GUIWidgetProperties(Rectangle rect)
        {
            sourceArea = rect;
            originRelativeToSource = new Vector2();
        }

        public GUIWidgetProperties(Rectangle rect, Vector2 origin)
        {
            sourceArea = rect;
            originRelativeToSource = origin;
        }
    }

    /// <summary>
    /// Widgets are referred to by their index in the order they were added.
    /// </summary>
    public class GUIWidgets
    {
        // This is the three controls texture. We will conveniently generate unique IDs for controls based on the
        // sub-image that should be drawn.
        List<GUIWidgetProperties> widgets;
        Texture2D pictureStrip;

        public GUIWidgets()
        {
            widgets = new List<GUIWidgetProperties>();
            pictureStrip = null;
        }

        /// <summary>
        /// Must run before any DrawWidget call, since pictureStrip starts as null.
        /// </summary>
        public void LoadTexture(ContentManager content, string name)
        {
            pictureStrip = content.Load<Texture2D>(name);
        }

        private void AddWidgetListItem(GUIWidgetProperties item)
        {
            widgets.Add(item);
        }

        public  void AddWidgetProperties(Rectangle sourceRect)
        {
            AddWidgetListItem(new GUIWidgetProperties(sourceRect));
        }

        public void AddWidgetProperties(Rectangle sourceRect, Vector2 origin)
        {
            AddWidgetListItem(new GUIWidgetProperties(sourceRect, origin));
        }


        public void DrawWidget(SpriteBatch spriteBatch, int i, Vector2 pos, Color colour)
        {
            // NB if(i == NONE) just returns nothing.
            if (i >= 0 && i < widgets.Count)
            {
                GUIWidgetProperties item = widgets[i];
                // The origin is in source-rectangle pixels, so pos marks where that point of the
                // sprite lands.
                spriteBatch.Draw(pictureStrip, pos, item.sourceArea, colour, 0f, item.originRelativeToSource, 1.0f, SpriteEffects.None, 0);
            }  
        }

        public void DrawWidget(SpriteBatch spriteBatch, int i, Rectangle destRect, Color colour)
        {
            // NB if(i == NONE) just returns nothing.
            if (i >= 0 && i < widgets.Count)
            {
                GUIWidgetProperties item = widgets[i];
                // Rotation is 0, so the origin only shifts the placed rectangle.
                spriteBatch.Draw(pictureStrip, destRect, item.sourceArea, colour, 0f, item.originRelativeToSource, SpriteEffects.None, 0);
            }
        }
        

 


        public void DrawWidget(SpriteBatch spriteBatch, int i, Vector2 pos, float scale, SpriteEffects flip, Color colour)
        {
            // NB if(i == NONE) just returns nothing.
            if (i >= 0 && i < widgets.Count)
            {
                GUIWidgetProperties item = widgets[i];
                spriteBatch.Draw(pictureStrip, pos, item.sourceArea, colour, 0f, item.originRelativeToSource, scale, flip, 0);
            }
        }

        public void DrawWidget(SpriteBatch spriteBatch, int i, Rectangle destRect, SpriteEffects flip, Color colour)
        {
            // NB if(i == NONE) just returns nothing.
            if (i >= 0 && i < widgets.Count)
            {
                GUIWidgetProperties item = widgets[i];
                spriteBatch.Draw(pictureStrip, destRect, item.sourceArea, colour, 0f, item.originRelativeToSource, flip,
                    0);
            }
        }
    }
}
