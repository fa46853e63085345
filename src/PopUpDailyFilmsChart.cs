/*
 * A popup that switches between a daily and a weekly chart. ShowMenu puts the camera in menu
 * state, shows the popup and syncs the panels. Taps on the on/off buttons flip the two toggles,
 * and CheckState then shows the panel of whichever toggle is on and sets the caption. Tapping the
 * exit button or the popup itself hides it and returns the camera to normal. The tap listener
 * exists only while the popup is enabled.
 */
using UnityEngine;


    public class PopUpDailyFilmsChart : MonoBehaviour
    {
        public GameObject ExitButton;
        public ToggleButton DailyChartToggle;
        public ToggleButton WeeklyChartToggle;
        public GameObject DailyChartOnButton;
        public GameObject DailyChartOffButton;
        public GameObject WeeklyChartOnButton;
        public GameObject WeeklyChartOffButton;

        public GameObject DailyChartPlanePrefab;
        public tk2dUIScrollableArea DailyChartScrollArea;
        public Transform DailyChartItemsScrollParent;
        public GameObject DailyChartParent;

        public tk2dUIScrollableArea WeeklyChartScrollArea;
        public Transform WeeklyChartItemsScrollParent;
        public GameObject WeeklyChartParent;

        public tk2dTextMesh ChartDescriptionText;

        public DailyChartPlane PlayerDailyChartPlane;

        private void Awake()
        {
            // Starts on the daily chart; Awake runs on first activation, before ShowMenu calls
            // CheckState.
            DailyChartToggle.SetState(true);
            WeeklyChartToggle.SetState(false);
        }

        void OnEnable()
        {
            Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        }

        void OnDisable()
        {
            Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        }

        void CheckTap(GameObject go)
        {
            // Besides the exit button, a tap on the popup object itself also closes it.
            if (go == ExitButton || go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                gameObject.SetActive(false);
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }

            else if (go == DailyChartOnButton)
            {
                // The daily "on" button switches to weekly, as does the weekly "off" button; the
                // daily "off" and weekly "on" buttons switch back to daily.
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                DailyChartToggle.SetState(false);
                WeeklyChartToggle.SetState(true);
                CheckState();
            }

            else if (go == DailyChartOffButton)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                DailyChartToggle.SetState(true);
                WeeklyChartToggle.SetState(false);
                CheckState();
            }

            else if (go == WeeklyChartOnButton)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                DailyChartToggle.SetState(true);
                WeeklyChartToggle.SetState(false);
                CheckState();
            }

            else if (go == WeeklyChartOffButton)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                DailyChartToggle.SetState(false);
                WeeklyChartToggle.SetState(true);
                CheckState();
            }
        }

        public void ShowMenu()
        {
            GlobalVars.Instance.cameraStates = CameraStates.menu;
            gameObject.SetActive(true);
            CheckState();
        }

        void CheckState()
        {
            // The two checks are independent: with both toggles on, the weekly branch runs last
            // and wins; with both off, the panels and caption stay as they were.
            if (DailyChartToggle.GetState())
            {
                ChartDescriptionText.text = "Daily";
                DailyChartParent.gameObject.SetActive(true);
                WeeklyChartParent.gameObject.SetActive(false);
            }
            if (WeeklyChartToggle.GetState())
            {
                ChartDescriptionText.text = "Weekly";
                DailyChartParent.gameObject.SetActive(false);
                WeeklyChartParent.gameObject.SetActive(true);
            }
        }
    }
