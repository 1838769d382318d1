/*
 * Base component for content attached to a target. It holds a list of Res items with itemIndex
 * marking the current one, plus a percentage TextMesh taken from the icon. Its virtual hooks are
 * empty and are called by the target's found, lost and QR events and by the dialog button, which
 * runs doAction; subclasses override these to do the actual work.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace CymeRio
{
	using UnityEngine;

	public class AResBehaviour : MonoBehaviour, IARes
	{
		public List<Res> items;
		public int itemIndex = 0;
		public RImage rimage;
		TextMesh percent;
		public float percentFloat = 0;
		protected IconSpriteBehaviour iconSprite;
		/// <summary>
		/// True while a subclass loads the current item; AUnity3dResBehaviour uses it to refuse a
		/// second start.
		/// </summary>
		public bool isLoadingResItem = false;

		public void setRImage(RImage r) {
			this.rimage = r;
		}

		public GameObject getSelf() {
			return this.gameObject;
		}

		/// <summary>
		/// Must run before setPercentActive or setPercentText, which use the TextMesh found here.
		/// </summary>
		public void setIconSprite(IconSpriteBehaviour iconSprite) {
			this.iconSprite = iconSprite;
			this.percent = iconSprite.GetComponentInChildren<TextMesh> ();
		}


		public void setPercentActive(bool toActive) {
			// A finished load (percentFloat at 1 or more) keeps the label hidden even when asked
			// to show it.
			if (toActive && percentFloat >= 1) {
				toActive = false;
			}
			this.percent.gameObject.GetComponent<MeshRenderer> ().enabled = toActive;
		}

		public void setPercentText(float percentFloat, string hint = "") {
			this.percentFloat = percentFloat;
			// Example: 0.456 with hint "x" gives "x45%", since the cast truncates.
			percent.text = hint + (int)(percentFloat * 100) + "%";
		}

		public virtual void OnImageTargetFound (CymeRioImageTargetBehaviour behaviour)
		{
			Debug.Log ("ARes OnImageTargetFound");
		}

		public virtual void OnImageTargetLost (CymeRioImageTargetBehaviour behaviour)
		{
		}

		public virtual void OnQRcodeTargetFound(CymeRioImageTargetBehaviour behaviour, string codeText) {
		}

		public virtual void OnDialogButtonClick(CymeRioImageTargetBehaviour behaviour) {
			doAction ();
		}

		#region touch The model To change item
		public void changeItem (float x)
		{
			if (items.Count < 2) {
				return;
			}

			// A positive x steps back to the previous item, and zero or negative steps forward;
			// both stop at the ends of the list without wrapping.
			if (x > 0) { //asscentd order
				if (itemIndex == 0) {
					return;
				}
				itemIndex--;
				loadItem ();
			} else {
				if (itemIndex == items.Count - 1) {
					return;
				}
				itemIndex++;
				loadItem ();
			}
		}
		#endregion

		public virtual void loadItem() {
			isLoadingResItem = true;

			Res res = this.items [itemIndex];
			isLoadingResItem = false;
		}

		public Res getCurrentItem ()
		{
			return items [itemIndex];
		}

		public virtual void doAction ()
		{
			
		}

		public string getParam() {
			return this.getCurrentItem ().param;
		}


	}
}
