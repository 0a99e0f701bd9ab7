/*
 * Reports a change of the current audio source. The previous source is stored as given. The new
 * one is stored only as the id of its enclosing application item, and each read looks it up again
 * with AudioService.FindById.
 */
using System;
using System.Diagnostics;

namespace Pelvedor.Services
{
	[Serializable,DebuggerDisplay("Previous: '{PreviousAudioSource}' New: '{NewAudioSource}' ")]
	internal class CurrentAudioSourceChangedEventArgs : EventArgs
	{
		internal AudioSource PreviousAudioSource { get; private set; }

		internal AudioSource NewAudioSource {
			get
			{
				return AudioService.FindById(id);
			}
			set
			{
				// A null source stores a null id, which is then what FindById receives on read.
				id = value != null? value.EnclosingApplicationItemId.ToString():null;
			}
		}

		string id;

		CurrentAudioSourceChangedEventArgs()
		{
		}

		internal CurrentAudioSourceChangedEventArgs(AudioSource previousAudioSource, AudioSource newAudioSource)
		{
			PreviousAudioSource = previousAudioSource;
			NewAudioSource = newAudioSource;
		}
	}
}
