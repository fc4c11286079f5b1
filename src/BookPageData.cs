using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class to store all data about a particular book page.
/// </summary>
public class BookPageData
{
    /// <summary>
    /// The path of the texture that the user has painted on.
    /// </summary>
    public string imagePath;

    /// <summary>
    /// Any text that was placed on the page.
    /// </summary>
    public string titleText;

    /// <summary>
    /// Any text that was placed on the page.
    /// </summary>
    public string storyText;

    /// <summary>
    /// Any stickers that were places on the page.
    /// </summary>
    public List<StickerData> stickers = new List<StickerData>();

    /// <summary>
    /// Position of this page within the book.
    /// </summary>
    public int index;
    
}
