/*
 * Implements a hold-to-talk voice button for chat. Pressing it starts a 10-second, 8 kHz mono
 * microphone capture and, if a parent UIPanel exists, opens a recording panel with a hint label.
 * While the button is held, Update draws the newest 1600 samples as a wave graph, and OnDrag
 * checks the pointer against the button's screen rectangle to choose between sending and
 * cancelling. Releasing inside the rectangle trims the clip, converts it to bytes, posts it as a
 * local voice message, caches it and starts the send cooldown. Awake registers the button with
 * MGRChat and OnDestroy unregisters it.
 */
using UnityEngine;
using System;

public class USRecord : MonoBehaviour
{
    bool _recording = false;
    /// <summary>
    /// True while the pointer stays over the button. On release, this decides whether the clip is
    /// sent or cancelled.
    /// </summary>
    bool _inside;
    Rect _btnRect = new Rect(0, 0, 0, 0);
    UILabel _labInfo = null;
    /// <summary>
    /// Uses Time.realtimeSinceStartup, so the elapsed time ignores Time.timeScale.
    /// </summary>
    float _timeStartRecording;
    AudioClip _audioClipRecording;

    void OnDestroy()
    {
        MGRChat.DelVoiceButton(GetComponent<UIButton>());
    }

    void Awake()
    {
        MGRChat.AddVoiceButton(GetComponent<UIButton>());
    }

    void Start()
    {
        BoxCollider bcollider = GetComponent<BoxCollider>();
        // Assumes an 800x480 design resolution with its origin at the centre. Adding the half-size
        // moves the rectangle into bottom-left coordinates, which OnDrag compares against the
        // scaled mouse position.
        Vector3 sizeScreen = new Vector3(800f, 480f, 0f) * 0.5f;
        Vector3 ptMin = sizeScreen + transform.parent.localPosition + transform.localPosition + bcollider.center - bcollider.size * 0.5f;
        Vector3 ptMax = ptMin + bcollider.size;
        _btnRect.Set(ptMin.x, ptMin.y, ptMax.x - ptMin.x, ptMax.y - ptMin.y);
    }

    float elapsedTime
    {
        get { return Time.realtimeSinceStartup - _timeStartRecording; }
    }

    void Update()
    {
        if (!_recording)
            return;
        if (!_audioClipRecording)
            return;
        float[] samples = new float[_audioClipRecording.samples];
        _audioClipRecording.GetData(samples, 0);

        float duration = Mathf.Min(elapsedTime, 10f);
        // Starts the search 0.2 s behind the elapsed time. For example, 1.5 s elapsed gives index
        // 10400.
        duration = Mathf.Max(0f, elapsedTime - 0.2f);
        int ilast = (int)(duration * 8000f);
        // The first sample that is exactly zero is taken as the end of the captured audio.
        for (; ilast < _audioClipRecording.samples; ilast++)
        {
            if (samples[ilast] == 0f)
                break;
        }
        ilast++;
        ilast = Mathf.Min(ilast, _audioClipRecording.samples);
        // 1600 samples is 0.2 s at 8000 Hz. With fewer samples than that, the data is
        // right-aligned and the front stays zero.
        float[] ss = new float[1600];
        if (ilast >= 1600)
        {
            Array.Copy(samples, ilast - 1600, ss, 0, 1600);
        }
        else
        {
            Array.Copy(samples, 0, ss, 1600 - ilast, ilast);
        }

        MGRChat.BuildWaveGraph(ss, -1f, 1f, Color.green);
    }

    AudioClip TrimSound(float eps)
    {
        // Keeps the first eps seconds. For example, 2.3 s gives 18400 samples, copied into a new
        // mono 8 kHz clip.
        eps = Mathf.Clamp(eps, 0.5f, 10f);
        int ilen = (int)(eps * 8000f);
        float[] samples = new float[ilen];
        _audioClipRecording.GetData(samples, 0);
        AudioClip newAudio = AudioClip.Create("Voice", ilen, 1, 8000, false, false);
        newAudio.SetData(samples, 0);
        _audioClipRecording = null;
        return newAudio;
    }

    void OnPress(bool bPressed)
    {
        if (bPressed && !_recording)
        {
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (null != panel)
            {
                GameObject goUI = UIManager.MakeUI("UI/Prefabs/Panel-Record", panel.transform.parent);
                _labInfo = goUI.transform.FindChild("info").GetComponent<UILabel>();
                _labInfo.text = "向上滑动，取消发送";
                _labInfo.color = Color.white;
            }
            // Records from the default device without looping, for at most 10 s at 8000 Hz.
            // Recording state is set only if a clip is returned.
            _audioClipRecording = Microphone.Start(null, false, 10, 8000);
            if (null != _audioClipRecording)
            {
                _recording = true;
                _inside = true;
                _timeStartRecording = Time.realtimeSinceStartup;
                MGRChat.ShowWaveGraph(true);
            }
        }
        else if (!bPressed && _recording)
        {
            _recording = false;
            if (_inside)
            {
                Microphone.End(null);
                float duration = elapsedTime;
                // Recordings of 0.5 s or less are rejected with a system message.
                if (duration > 0.5f)
                {
                    AudioClip msc = TrimSound(duration);
                    float[] ds = new float[msc.samples];
                    msc.GetData(ds, 0);

                    byte[] bs = new byte[msc.samples];
                    float smin = float.MaxValue, smax = float.MinValue;
                    for (int i = 0; i < msc.samples; i++)
                    {
                        float s = ds[i];
                        smin = Mathf.Min(smin, s);
                        smax = Mathf.Max(smax, s);
                    }
                    // Scales the largest absolute sample to 0.99, then maps [-1,1] onto 0..255. For
                    // example, a range of -0.25..0.25 gives ampF 3.96, so the samples map to about
                    // 1..254.
                    float ampF = 0.99f / Mathf.Max(Mathf.Abs(smax), Mathf.Abs(smin));
                    for (int i = 0; i < msc.samples; i++)
                    {
                        float s = ds[i] * ampF;
                        bs[i] = (byte)((s + 1f) * 127.5f);
                    }

                    // The same "local+" tick-based id keys both the chat message and the voice
                    // cache entry.
                    string guidString = "local+" + DateTime.Now.Ticks.ToString();
                    int pm = 0;
                    // Channel 2 targets the current private-message player, and other channels
                    // pass 0.
                    if (MGRChat.channel == 2)
                        pm = MGRChat.pmPlayer;
                    // The duration is passed rounded to whole seconds.
                    MGRChat.AddVoiceMessage(MGRChat.channel, 0, pm, guidString, Mathf.RoundToInt(msc.length), bs, true);
                    GameData.SaveVoiceToCache(guidString, bs);

                    MGRChat.sendCooling = true;
                    MGRChat.UpdateCDButtons();
                    MGRChat.StartCooling();
                }
                else
                {
                    MGRChat.AddSystemMessage("声音太短，发送取消");
                }
                _audioClipRecording = null;
            }
            else
            {
                MGRChat.AddSystemMessage("录音发送，已取消");
            }
            MGRChat.ShowWaveGraph(false);
            UIManager.DestroyUI(_labInfo.transform.parent.gameObject);
            _labInfo = null;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (_recording)
        {
            Vector2 pt = new Vector2();
            // Divides the mouse position by the screen scale factors to convert it into
            // design-resolution coordinates, the same space as _btnRect.
            pt.x = Input.mousePosition.x / Sdk.Tools._GameScreenWidthScale;
            pt.y = Input.mousePosition.y / Sdk.Tools._GameScreenHeightScale;
            if (_btnRect.Contains(pt))
            {
                _inside = true;
                _labInfo.text = "向上滑动，取消发送";
                _labInfo.color = Color.white;
            }
            else
            {
                _inside = false;
                _labInfo.text = "松开手指，取消发送";
                _labInfo.color = Color.red;
            }
        }
    }
}
