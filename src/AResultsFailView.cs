/*
 * Base class for the results fail views. A caller hands over the shared fail icons and fail label
 * through Initialize, which also switches the label on. It then calls UpdateView, where each
 * subclass sets the label text and turns on the icons it needs. Destroy drops both references.
 */
using UnityEngine;

public abstract class AResultsFailView
{
    // ================================================================================================================
    // MEMBERS ===============================================================================================

    protected UISprite[] failedIcons;
    protected LocalizedLabel failLabel;

    // ================================================================================================================
    // ABSTRACT METHODS ===============================================================================================

    /// <summary>
    /// 	This method will modify the UISprite[] failedIcons and the LocalizedLabel failLabel 
    /// </summary>
    /// <param name="neededData">Needed Arguements to crunch the numbers.</param>

	public abstract void UpdateView(Parameters neededData);

    // ================================================================================================================
    // METHODS ===============================================================================================

	protected AResultsFailView ()
	{
	}

	/// <summary>
	/// Call this before UpdateView, because subclasses index failedIcons and use failLabel without
	/// null checks.
	/// </summary>
	public void Initialize(UISprite[] failedIcons, LocalizedLabel failLabel){

		this.failedIcons = failedIcons;
		this.failLabel = failLabel;

		this.failLabel.gameObject.SetActive(true);
	}

	public void Destroy(){
		failedIcons = null;
		failLabel = null;
	}

}
