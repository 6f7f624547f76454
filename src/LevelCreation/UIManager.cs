/*
 * Keeps a level-number input field in sync with the level editor. Only integer or empty text is
 * accepted, and the load button reads "Load" or "Create" depending on whether that level exists.
 * Load and Save are enabled only while a number is entered. Two timestamps decide when an edited
 * field is reset to LevelCreator.LoadedLevel: this happens three seconds after the last edit, once
 * the field is unfocused.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LevelCreation
{
    public class UIManager : MonoBehaviour
    {
        public InputField filenameField;
        public Text loadButtonText;
        public Button loadButton, saveButton;

        string prevFileNameValue = string.Empty;

        /// <summary>
        /// The start values put buttonPressedTime below fileNameUpdatedTime, and Time.time minus
        /// -100 exceeds 3 at once, so the first unfocused frame fills the field with the loaded
        /// level.
        /// </summary>
        float buttonPressedTime = -130;
        float fileNameUpdatedTime = -100;

        // Update is called once per frame
        void Update()
        {
            FileNameUpdate();

        }

        void FileNameUpdate()
        {
            // The reset fires only when an edit is newer than the last reset or button press.
            // Setting buttonPressedTime afterwards blocks it until the next edit.
            if (buttonPressedTime < fileNameUpdatedTime && Time.time - fileNameUpdatedTime > 3 && !filenameField.isFocused)
            {
                filenameField.text = string.Empty + LevelCreator.LoadedLevel;
                buttonPressedTime = Time.time;
            }
            else if (filenameField.isFocused && buttonPressedTime < fileNameUpdatedTime)
            {
                // While focused, the edit time keeps moving forward, so the three-second wait
                // starts when focus is lost.
                fileNameUpdatedTime = Time.time;
            }
        }

        public void FileNameTextChange(string text)
        {
            int value;
            if (int.TryParse(text, out value) || string.IsNullOrEmpty(text))
            {
                prevFileNameValue = text;
                fileNameUpdatedTime = Time.time;
                
            }
            else
            {
                // Rejected text is replaced by the last accepted value.
                filenameField.text = prevFileNameValue;

            }
            // When parsing fails or the text is empty, value is 0, so the label checks level 0.
            loadButtonText.text = LevelCreator.LevelExists(value) ? "Load" : "Create";
            loadButton.interactable = !(string.IsNullOrEmpty(prevFileNameValue));
            saveButton.interactable = !(string.IsNullOrEmpty(prevFileNameValue));

        }
        public void LoadPressed()
        {
            if (prevFileNameValue == string.Empty)
                return;

            // prevFileNameValue only holds text that TryParse accepted, and empty text returned
            // above, so Parse succeeds here.
            int value = int.Parse(prevFileNameValue);
            LevelCreator.Load(value);
            buttonPressedTime = Time.time;
        }

        public void SavePressed()
        {
            if (prevFileNameValue == string.Empty)
                return;

            int value = int.Parse(prevFileNameValue);
            LevelCreator.Save(value);
            buttonPressedTime = Time.time;
        }
    }
}
