/*
 * Defines a serializable set of signing options and a ScriptableObject that describes an animated
 * sticker. CopyFrom fills one sticker from another, but takes its index from the caller instead of
 * the source.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Daltara.Stickers
{
[Serializable]
public class SigningSettings
{
	public bool AutomaticSigning;
	public string ProvisioningProfile_dist;
    public string ProvisioningProfileSpecifier_dist;
    public string ProvisioningProfile_adhoc;
    public string ProvisioningProfileSpecifier_adhoc;
}

public class Sticker : ScriptableObject
{
        public string Name;
		public int Repetitions;
        public int Index;
        public bool Sequence;
        public List<Texture2D> Frames;
        
       public int Fps = 15;

	public void CopyFrom
	(
		Sticker			sticker , int i
	)
	{
		base.name			= sticker.Name;
		this.Name			= sticker.Name;
        this.Fps         = sticker.Fps ;
        this.Repetitions = sticker.Repetitions;
        
        this.Index       =i;
        this.Sequence    = sticker.Sequence;
        // Frames is a reference type, so this assigns the same list and both stickers then share
        // one Frames list.
        this.Frames      = sticker.Frames;
	}

}
}
