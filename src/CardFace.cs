using h;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;

namespace BelviNo
{
	/// <summary>
	/// A single face of a flashcard.
	/// </summary>
	public class CardFace : INotifyPropertyChanged, ISerialization
	{
		#region Fields
		/// <summary>
		/// The XML serialization of the card that this face belongs to.
		/// </summary>
		private readonly XElement cardElement;

		/// <summary>
		/// Storage for the Thumbnail property.
		/// </summary>
		private ImageSource thumbnail;

		/// <summary>
		/// Storage for the Canvas property.
		/// </summary>
		private Canvas canvas;

		/// <summary>
		/// Stores whether or not this face has been altered since being loaded or since the last time it was saved.
		/// </summary>
		private bool isDirty = false;

		/// <summary>
		/// Stores whether or not this is the front face of the card.
		/// </summary>
		private bool isFront;
		#endregion

		#region Events
		/// <summary>
		/// Event raised when a property is changed on a component.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Constructors

		/// <summary>
		/// A face of the card whose element is given: its first child element is the front, the
		/// second the back.
		/// </summary>
		public CardFace(XElement cardElement, bool isFront)
		{
			this.cardElement = cardElement;
			this.IsFront = isFront;
		}
		#endregion

		#region Properties

		/// <summary>
		/// The face's public properties; ThumbnailIndex is the one that holds the thumbnail image.
		/// </summary>
		public static class TypeInfo
		{
			public static readonly System.Reflection.PropertyInfo[] Properties = typeof(CardFace).GetProperties();

			public static readonly int ThumbnailIndex = System.Array.FindIndex(Properties, p => p.PropertyType == typeof(ImageSource));
		}

		/// <summary>
		/// Gets the name of this face.
		/// </summary>
		public string Name
		{
			// The name follows IsFront alone and raises no change notification of its own.
			get { return this.IsFront ? h.av.ari(24826) : h.av.ari(24814); }
		}

		/// <summary>
		/// Gets whether or not this is the front face of the card.
		/// </summary>
		public bool IsFront
		{
			get { return this.isFront; }

			private set { this.isFront = value; }
		}

		/// <summary>
		/// Gets or sets whether or not this face has been edited (or added) but the changes have not yet been stored
		/// for later access.
		/// </summary>
		public bool IsDirty
		{
			get { return this.isDirty; }
			set
			{
				// Unlike Thumbnail, a change to this flag raises no PropertyChanged notification.
				if (this.isDirty != value)
				{
					this.isDirty = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the thumbnail image of this face.
		/// </summary>
		public ImageSource Thumbnail
		{
			get { return this.thumbnail; }
			set
			{
				// ImageSource is compared by reference, so assigning the same instance again
				// raises no notification.
				if (this.thumbnail != value)
				{
					this.thumbnail = value;
					this.OnPropertyChanged(h.av.ari(24840));
				}
			}
		}


		/// <summary>
		/// Gets the canvas that stores the face's objects.
		/// </summary>
		public Canvas Canvas
		{
			get
			{
				// The canvas is loaded from storage on first access and then cached, so later
				// reads return the same instance that Save writes back.
				if (this.canvas == null)
				{
					this.canvas = this.GetCanvas();
				}
				return this.canvas;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Gets the canvas that contains the face's objects.
		/// </summary>
		/// <returns>
		/// The canvas.
		/// </returns>
		public Canvas GetCanvas()
		{
			// Calling this directly does not replace the cached Canvas.
			return Storage.LoadCardFace(this.cardElement, this.IsFront);
		}

		/// <summary>
		/// Gets the text for each text field on the card.
		/// </summary>
		/// <returns>
		/// A collection of strings, each representing the content in one of the fields on the face.
		/// </returns>
		public List<string> GetCanvasText()
		{
			return Storage.GetCardFaceText(this.cardElement, this.IsFront);
		}

		/// <summary>
		/// Saves any changes to the face canvas.
		/// </summary>
		public void Save()
		{
			// Writes the cached canvas field rather than the Canvas property, so saving never
			// triggers a load.
			if (this.isDirty)
			{
				Storage.SaveCardFace(this.cardElement, this.canvas, this.IsFront);
			}
		}

		/// <summary>
		/// Helper method that raises the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">
		/// The name of the property.
		/// </param>
		private void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event is null and nothing is raised.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
