/*
 * Shows a sign-out button only while the MobileSocialService found in the scene reports an
 * authenticated user, and signs out of the Google account on click. Visibility is recomputed on
 * enable and whenever the service raises its logged-in event.
 */
using Assets.TowarIO.Scripts.Cards;
using Telsafen.Kepler.Client.Storage;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[DisallowMultipleComponent]
public class GooglePlayGamesLogoutButton : MonoBehaviour
{
    private MobileSocialService socialService;

    private Button button;

    private Text label;

    private void Awake()
    {
        this.button = base.GetComponent<Button>();
        this.label = base.GetComponentInChildren<Text>();
        // Looked up once in Awake, so if no service exists at that point the button stays hidden
        // for this component's lifetime.
        this.socialService = UnityEngine.Object.FindObjectOfType<MobileSocialService>();
        if (this.socialService != null)
        {
            this.socialService.LoggedInEvent.AddListener(this.refresh);
        }
    }

    private void OnEnable()
    {
        this.refresh();
    }

    private void refresh()
    {
        if (this.socialService != null && this.socialService.IsAuthenticated)
        {
            this.setEnabled(true);
            // Removing before adding keeps exactly one click listener when refresh runs
            // repeatedly.
            this.button.onClick.RemoveListener(this.onClick);
            this.button.onClick.AddListener(this.onClick);
        }
        else
        {
            this.button.onClick.RemoveListener(this.onClick);
            this.setEnabled(false);
            this.button.GetComponent<Image>().enabled = false;
        }
    }

    private void setEnabled(bool value)
    {
        this.button.GetComponent<Image>().enabled = value;
        // The child Text is optional; only the button's Image is toggled when it is missing.
        if (this.label != null)
        {
            this.label.enabled = value;
        }
    }

    private void onClick()
    {
        this.socialService.ExitGoogleAccount();
    }
}
