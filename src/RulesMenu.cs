/*
 * Paged viewer for rule images: Show opens the panel on the first sprite, the prev and next
 * buttons cycle through the sprite array with wrap-around, and an optional background button
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RulesMenu : MonoBehaviour
{
    [SerializeField] private GameObject rulesPanel;
    [SerializeField] private Image ruleImage;
    [SerializeField] private Sprite[] rules;
    [SerializeField] private Button prevButton;
    [SerializeField] private Button nextButton;
    [SerializeField] private Button backgroundCloseButton;
    private int currentIndex;
    private void Start()
    {
        prevButton.onClick.AddListener(Prev);
        nextButton.onClick.AddListener(Next);

        if (backgroundCloseButton != null)
        {
            backgroundCloseButton.onClick.AddListener(Hide);
        }
        // The panel stays hidden until Show is called.
        rulesPanel.SetActive(false);
    }
    public void Show()
    {
        // Each opening restarts from the first page.
        currentIndex = 0;
        UpdateImage();
        rulesPanel.SetActive(true);
    }
    public void Hide()
    {
        rulesPanel.SetActive(false);
    }
    private void Prev()
    {
        currentIndex--;
        if (currentIndex < 0)
        {
            // With three sprites, Prev from index 0 lands on 2, and Next from 2 returns to 0.
            currentIndex = rules.Length - 1;
        }
        UpdateImage();
    }
    private void Next()
    {
        currentIndex++;
        if (currentIndex >= rules.Length)
        {
            currentIndex = 0;
        }
        UpdateImage();
    }
    private void UpdateImage()
    {
        // An empty array leaves the image as it is instead of indexing out of range.
        if (rules.Length == 0)
        {
            return;
        }
        ruleImage.sprite = rules[currentIndex];
    }
}
