// Stand-in for what Unity draws and plays: no renderer here, so GUI draws nothing (its sliders follow a
// held pointer), and audio, lights, particles and renderers only keep their state; a sound prints one
// line, as a player would hear it.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill,
        ScaleToFit
    }

    public enum TextAnchor
    {
        LowerCenter
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static Matrix4x4 matrix;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
        }

        // A held pointer inside the rect sets the value from where it is along the rect (left or top is
        // the first value); the value stays within the range.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            Vector2 pointer;
            if (HeldPointer(position, out pointer))
                value = leftValue + (pointer.x - position.x) / position.width * (rightValue - leftValue);
            return Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            Vector2 pointer;
            if (HeldPointer(position, out pointer))
                value = topValue + (pointer.y - position.y) / position.height * (bottomValue - topValue);
            return Mathf.Clamp(value, Mathf.Min(topValue, bottomValue), Mathf.Max(topValue, bottomValue));
        }

        // The held mouse button or a held touch inside the rect, in GUI space (origin top left).
        static bool HeldPointer(Rect rect, out Vector2 pointer)
        {
            pointer = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            if (Input.GetMouseButton(0) && rect.Contains(pointer))
                return true;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                pointer = new Vector2(touch.position.x, Screen.height - touch.position.y);
                if (touch.phase != TouchPhase.Ended && rect.Contains(pointer))
                    return true;
            }
            return false;
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }
    }

    // Assets: blank placeholders that have only a name.
    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && volumeScale > 0f)
                Host.Print("sound: " + clip.name);
        }

        public void Play()
        {
            if (clip != null)
                Host.Print("music: " + clip.name);
        }
    }

    public class Light : Behaviour
    {
        public float intensity;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;

        public void Emit(int count)
        {
            particleCount += count;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class MeshRenderer : Renderer
    {
    }
}
