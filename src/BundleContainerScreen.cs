/*
 * Lists purchasable bundles in a grid, showing only those that Bundle reports as available and
 * opening the matching offer panel on tap. Each show refreshes visibility through SetupView and
 * then re-lays out the grid.
 */
using UnityEngine;

public class BundleContainerScreen : View {
    [SerializeField]
    private GameObject[] bundlelist;
    [SerializeField]
    private UIGrid grid;

    void OnEnable() {
        SoundManager.Instance.PlaySFX("popup_in");
    }

    public override void OnShowEvent() {
        base.OnShowEvent();
        SetupView();
    }

    public override void Hide() {
        base.Hide();
        SoundManager.Instance.PlaySFX("popup_out");
    }

    public override void OnHideEvent() {
        base.OnHideEvent();
    }

    public void SetupView() {
        // Each slot is set active or inactive from its bundle key, so bundles that were hidden
        // earlier can reappear on a later show.
        SetBundleActive(0, Bundle.CheckIfBundleAvailable("STARTER_PACKAGE_BUNDLE_KEY_STRING"));
        SetBundleActive(1, Bundle.CheckIfBundleAvailable("FIRST_TIME_BUYER_BUNDLE_KEY_STRING"));
        SetBundleActive(2, Bundle.CheckIfBundleAvailable("MAX_HEART_BUNDLE_KEY_STRING"));
        SetBundleActive(3, Bundle.CheckIfBundleAvailable("REDUCE_COOLDOWN_BUNDLE_KEY_STRING"));
        // Repositioning runs after all four toggles, so the layout reflects the final set.
        grid.Reposition();
    }

    private void SetBundleActive(int index, bool isActive) {
        bundlelist[index].SetActive(isActive);
    }

    public void OpenStarterPackage() {
        ViewHandler.Instance.Show("StarterPackagePanel");
    }

    public void OpenFirstTimeOffer() {
        ViewHandler.Instance.Show("1stTimeBuyerOfferPanel");
    }

    public void OpenMaxHeartBundle() {
        ViewHandler.Instance.Show("GoldPlusMaxHeartPanel");
    }

    public void OpenLongRunBundle() {
        ViewHandler.Instance.Show("LongRunBundlePanel");
    }

    public void OnCloseClick() {
        Hide();
        SoundManager.Instance.PlaySFX("button");
    }
}
