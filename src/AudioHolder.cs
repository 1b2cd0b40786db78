/*
 * Holds inspector-assigned audio clips and a folder reference, with no behaviour.
 */
using UnityEngine;

public class AudioHolder : MonoBehaviour {

    [SerializeField]
    AudioClip[] requiredAudioList;

    [SerializeField]
    Object audioFolder;
}
