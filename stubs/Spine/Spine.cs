// Stand-in of the Spine runtime (Spine and spine-unity's SkeletonAnimation). A small working
// replacement with only the members the game scripts call: skeleton data (slots, skin attachments,
// animations with their durations and attachment keys) is art the host supplies; animations play on
// the host's frames and raise Complete each time their duration has played. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class SlotData
	{
		public string Name;
		public SlotData(string name) { Name = name; }
	}

	/// <summary>Attachment names by slot index.</summary>
	public class Skin
	{
		public string Name;
		readonly List<KeyValuePair<int, string>> attachments = new List<KeyValuePair<int, string>>();
		public Skin(string name) { Name = name; }
		public void AddAttachment(int slotIndex, string name) { attachments.Add(new KeyValuePair<int, string>(slotIndex, name)); }
		/// <summary>Adds the names of the slot's attachments to names.</summary>
		public void FindNamesForSlot(int slotIndex, List<string> names)
		{
			foreach (KeyValuePair<int, string> a in attachments) if (a.Key == slotIndex) names.Add(a.Value);
		}
		internal bool Has(int slotIndex, string name) { return attachments.Contains(new KeyValuePair<int, string>(slotIndex, name)); }
	}

	public class Timeline { }

	/// <summary>The attachment a slot shows at each key of an animation.</summary>
	public class AttachmentTimeline : Timeline
	{
		public int SlotIndex;
		public string[] AttachmentNames;
	}

	public class Animation
	{
		public string Name;
		public float Duration;
		public List<Timeline> Timelines = new List<Timeline>();
		public Animation(string name, float duration) { Name = name; Duration = duration; }
	}

	public class SkeletonData
	{
		public List<SlotData> Slots = new List<SlotData>();
		public Skin DefaultSkin = new Skin("default");
		public List<Animation> Animations = new List<Animation>();

		public Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
	}

	public class Attachment
	{
		public string Name;
	}

	public class Slot
	{
		public SlotData Data;
		public Attachment Attachment;
		public float r = 1, g = 1, b = 1, a = 1;
	}

	public class Skeleton
	{
		public SkeletonData Data;
		public List<Slot> Slots = new List<Slot>();
		public Skin Skin;
		public float ScaleX = 1;

		public Skeleton(SkeletonData data)
		{
			Data = data;
			Skin = data.DefaultSkin;
			foreach (SlotData s in data.Slots) Slots.Add(new Slot { Data = s });
		}

		public Slot FindSlot(string slotName) { return Slots.Find(s => s.Data.Name == slotName); }

		/// <summary>Shows the skin's attachment of that name on the slot; null clears it.</summary>
		public void SetAttachment(string slotName, string attachmentName)
		{
			int index = Slots.FindIndex(s => s.Data.Name == slotName);
			if (index < 0) throw new Exception("Slot not found: " + slotName);
			if (attachmentName != null && !Skin.Has(index, attachmentName))
				throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
			Slots[index].Attachment = attachmentName == null ? null : new Attachment { Name = attachmentName };
		}
	}

	public class AnimationStateData
	{
		public SkeletonData SkeletonData;
		public AnimationStateData(SkeletonData data) { SkeletonData = data; }
		/// <summary>Nothing is drawn, so cross-fades are not kept.</summary>
		public void SetMix(string fromName, string toName, float duration) { }
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Time;
		internal int loops;
	}

	public class AnimationState
	{
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event CompleteDelegate Complete;
		public AnimationStateData Data;
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public AnimationState(AnimationStateData data) { Data = data; }

		public TrackEntry GetCurrent(int trackIndex) { TrackEntry e; return tracks.TryGetValue(trackIndex, out e) ? e : null; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName);
			return tracks[trackIndex] = new TrackEntry { Animation = animation, Loop = loop };
		}

		/// <summary>Advances every track; an animation that has played its duration raises Complete.</summary>
		public void Update(float delta)
		{
			foreach (int track in new List<int>(tracks.Keys))
			{
				TrackEntry e = tracks[track];
				if (!e.Loop && e.Time >= e.Animation.Duration) continue;
				e.Time += delta;
				if (e.Time < e.Animation.Duration) continue;
				e.loops++;
				if (e.Loop) e.Time -= e.Animation.Duration;
				if (Complete != null) Complete(this, track, e.loops);
			}
		}
	}
}

public class SkeletonDataAsset : UnityEngine.Object
{
	public Spine.SkeletonData skeletonData;
}

/// <summary>Plays a skeleton's animations on the host's frames.</summary>
public class SkeletonAnimation : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public bool loop = true;
	Spine.Skeleton skeletonInstance;
	Spine.AnimationState stateInstance;

	public Spine.Skeleton skeleton { get { Initialize(); return skeletonInstance; } }
	public Spine.AnimationState state { get { Initialize(); return stateInstance; } }

	/// <summary>Setting it plays that animation on track 0.</summary>
	public string AnimationName
	{
		get { Spine.TrackEntry e = state.GetCurrent(0); return e == null ? null : e.Animation.Name; }
		set { state.SetAnimation(0, value, loop); }
	}

	void Initialize()
	{
		if (skeletonInstance != null || skeletonDataAsset == null) return;
		skeletonInstance = new Spine.Skeleton(skeletonDataAsset.skeletonData);
		stateInstance = new Spine.AnimationState(new Spine.AnimationStateData(skeletonDataAsset.skeletonData));
	}

	void Update() { if (state != null) state.Update(Time.deltaTime); }
}
