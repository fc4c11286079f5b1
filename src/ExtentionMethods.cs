using UnityEngine;
using Spine;

public static class ExtentionMethods
{
	/// <summary>Depth first through every child, inactive ones included; null when none has the name.</summary>
	public static Transform FindInAllChildren(this Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = child.FindInAllChildren(name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// Every attachment key of the skeleton's animations that matches the pattern, where '?'
	/// matches any one character, is replaced by the item.
	/// </summary>
	public static void findAndReplaceAttachmentsInAnimation(this SkeletonAnimation skeletonAnimation, string pattern, string item)
	{
		foreach (Spine.Animation animation in skeletonAnimation.skeleton.Data.Animations)
		{
			foreach (Timeline timeline in animation.Timelines)
			{
				AttachmentTimeline attachments = timeline as AttachmentTimeline;
				if (attachments == null)
					continue;
				for (int i = 0; i < attachments.AttachmentNames.Length; i++)
				{
					if (Matches(attachments.AttachmentNames[i], pattern))
						attachments.AttachmentNames[i] = item;
				}
			}
		}
	}

	private static bool Matches(string name, string pattern)
	{
		if (name == null || name.Length != pattern.Length)
			return false;
		for (int i = 0; i < pattern.Length; i++)
		{
			if (pattern[i] != '?' && pattern[i] != name[i])
				return false;
		}
		return true;
	}
}
