using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// Maps sprite names to sprites. The list is serialized, but the dictionary used for lookups is
/// not, so it is filled by SetAtlas or rebuilt from the list on first lookup.
/// </summary>
public class Atlas : ScriptableObject
{
    [Serializable]
    public class SpritePair
    {
        public string m_spriteName;
        public Sprite m_sprite;
        public SpritePair(string name, Sprite sprite)
        {
            m_spriteName = name;
            m_sprite = sprite;
        }
    }

    public List<SpritePair> m_spritesList;
    private Dictionary<string, Sprite> m_atlasSprites;

    /// <summary>
    /// Replaces all previous content. A repeated name throws on Dictionary.Add after the list
    /// already holds the entries added so far.
    /// </summary>
    public void SetAtlas(List<SimpleSpritePacker.SPSpriteInfo> sprites)
    {
        m_atlasSprites = new Dictionary<string, Sprite>();
        m_spritesList = new List<SpritePair>();

        foreach (var si in sprites)
        {
            m_spritesList.Add(new SpritePair(si.name, si.targetSprite));

            m_atlasSprites.Add(si.name, si.targetSprite);
        }
    }
    /// <summary>
    /// Same as above but keyed by each Sprite's own name; duplicate names throw in the same way.
    /// </summary>
    public void SetAtlas(Sprite[] sprites)
    {
        m_atlasSprites = new Dictionary<string, Sprite>();
        m_spritesList = new List<SpritePair>();

        foreach (var si in sprites)
        {
            m_spritesList.Add(new SpritePair(si.name, si));

            m_atlasSprites.Add(si.name, si);
        }
    }
    /// <summary>
    /// Returns null for an unknown name. If SetAtlas has not been called since the asset was
    /// loaded, the dictionary is rebuilt from the serialized list.
    /// </summary>
    public Sprite GetSprite(string zSpriteName)
    {
        Sprite sprite = null;

        if (m_atlasSprites == null)
        {
            m_atlasSprites = new Dictionary<string, Sprite>();
            if (m_spritesList != null)
            {
                foreach (var pair in m_spritesList)
                {
                    m_atlasSprites[pair.m_spriteName] = pair.m_sprite;
                }
            }
        }

        if (m_atlasSprites.ContainsKey(zSpriteName))
        {
            sprite = m_atlasSprites[zSpriteName];
        }

        return sprite;
    }

    /// <summary>
    /// Assign the sprite with the specified name to the image.
    /// </summary>
    /// <param name="zImage">Image that receives the sprite.</param>
    /// <param name="zSpriteName">Name of the sprite.</param>
    public void AssignSprite(Image zImage, string zSpriteName)
    {
        SetSprite(zImage, zSpriteName);
    }

    /// <summary>
    /// Set the sprite with the specified name on the image.
    /// </summary>
    /// <param name="zImage">Image that receives the sprite.</param>
    /// <param name="zSpriteName">Name of the sprite.</param>
    private void SetSprite(Image zImage, string zSpriteName)
    {
        Sprite mSprite = GetSprite(zSpriteName);

        // An unknown name sets the image sprite to null, which clears the image.
        zImage.sprite = mSprite;
    }

    /// <summary>
    /// Remove the sprite of the specified image.
    /// </summary>
    /// <param name="zImage">Image whose sprite is removed.</param>
    public void RemoveSprite(Image zImage)
    {
        DeleteSprite(zImage);
    }

    /// <summary>
    /// Clear the sprite of the specified image.
    /// </summary>
    /// <param name="zImage">Image whose sprite is removed.</param>
    private void DeleteSprite(Image zImage)
    {
        zImage.sprite = null;
    }
}
