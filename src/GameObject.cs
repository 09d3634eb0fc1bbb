/*
 * Holds one drawable entity's sprite, motion state and flags as public fields for other code to
 * read and set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Happy_Fun_Bounce
{
    class GameObject
    {
        public Texture2D sprite;
        public Vector2 position;
        public Vector2 velocity;
        public Vector2 previousposition;
        public float rotation;
        public Boolean alive = false;
        public Color color = Color.White;
        public int number;
        public Boolean solved = false;


        /// <summary>
        /// Only the sprite is set here, so position, velocity and rotation start at zero, alive and
        /// solved start false, and color starts white.
        /// </summary>
        public GameObject(Texture2D loadedTexture)
        {
            sprite = loadedTexture;
        }
    }

    
}
