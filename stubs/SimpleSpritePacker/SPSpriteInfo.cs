// Stand-in for the sprite packer's sprite entry (SimpleSpritePacker.SPSpriteInfo): a sprite's name and
// the packed sprite.
using System;
using UnityEngine;

namespace SimpleSpritePacker
{
    [Serializable]
    public class SPSpriteInfo
    {
        public string name;
        public Sprite targetSprite;
    }
}
