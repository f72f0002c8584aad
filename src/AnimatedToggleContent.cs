/*
 * Reveals groups of objects, each with an optional sound, at set times after its node becomes
 * active. Update compares an unscaled timer with each item's time. Once every item has run, Finish
 * stops playback, disables the component and moves to NextNode if one is set.
 */
using UnityEngine;

public class AnimatedToggleContent : NodeEvents 
{
	[System.Serializable]
	public class AnimationItem
	{
		public float time;
		public AudioClip AudioClip;
		public GameObject[] content;
		[HideInInspector]
		public bool HasRun;
	}
	
	[SerializeField]
	public AnimationItem[] AnimationItems;

	public MenuNode NextNode;

	private float timer;
	private bool playing;
	private bool launched;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnCurrent_A()
	{
		base.OnCurrent_A();

		Play();
	}

	public void Play()
	{
		MusicPlayer.Instance.Stifle(4);

		// launched is never cleared, so the sequence plays once per component; later activations
		// only call MusicPlayer.Stifle again.
		if (!launched)
		{
			playing = true;
			launched = true;
		}
	}

    void Finish()
	{
		playing = false;
		// Disabling the component stops Unity from calling Update.
		enabled = false;

        if (NextNode!=null)
            Menu.Instance.MoveTo(NextNode);
    }

	protected override void Update()
	{
		if (!playing)
			return;

		// This stays false once every item has run. For example, with items at 0 and 1.5 seconds,
		// the first fires on the first frame, the second after 1.5 unscaled seconds, and Finish
		// follows.
		bool needUpdate = false;

        for(int i = 0; i < AnimationItems.Length; i++)
		{
			AnimationItem item = AnimationItems[i];

			if (!item.HasRun)
			{
				if (timer >= item.time)
				{
					item.HasRun = true;

					if (item.AudioClip)
						SoundPlayer.Instance.Play(item.AudioClip);

					CollectionTools.SetActive(item.content, true);
				}
				else
				{
					needUpdate = true;
				}
            }
		}

		if (needUpdate)
		{
			timer += Time.unscaledDeltaTime;
		}
		else
		{
			Finish();
		}
	}
	
}
