// Stands in for Unity (UnityEngine.UI and UnityEngine.EventSystems): the UI components and the
// drag event that the game's scripts use. Unity can't run here; this is a plain replacement.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        private GameObject m_selected;

        public static EventSystem current { get { return Engine.Find<EventSystem>(); } }

        public void SetSelectedGameObject(GameObject selected) { m_selected = selected; }
    }

    public class PointerEventData
    {
        public Vector2 pressPosition;
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
