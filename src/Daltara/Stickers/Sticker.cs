/*
 * Asset describing one sticker: its name, frame textures, frame rate, repetition count and
 * sequence flag. CopyFrom clones another sticker's settings under a new index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Daltara.Stickers {
    public class Sticker : ScriptableObject {
        [Tooltip("Name of the sticker")]
        public string Name;
        [Tooltip("Number of repetitions (0 being infinite cycles")]
        public int Repetitions;
        public int Index;
        public bool Sequence;
        public List<Texture2D> Frames;
        [Tooltip("Frames per second. Apple recommends 15+ FPS")]
        public int Fps = 15;

        public void CopyFrom(Sticker sticker, int i) {
            // Also renames the Unity object after the source's Name field.
            name = sticker.Name;
            Index = i;
            Name = sticker.Name;
            Fps = sticker.Fps;
            Repetitions = sticker.Repetitions;
            Sequence = sticker.Sequence;
            // Only the list reference is copied, so both stickers share one Frames list.
            Frames = sticker.Frames;
        }
    }
}
