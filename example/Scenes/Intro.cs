/*
 * Builds the HappyBox opening scene: a camera, the GlobalObject holder, and a HappyBox script with
 * its audio source, three hidden child nodes and two language clips, then schedules the end of its
 * box animation.
 */
using UnityEngine;
using static Example.Kit;

namespace Example
{
    public static class Intro
    {
        /// <summary>HappyBox, the first scene; the box animation ends 2 s after load.</summary>
        public static void HappyBoxScene()
        {
            MainCamera();
            // The GlobalObject node is created here, in the first scene the host loads.
            Node("GlobalObject").AddComponent<GlobalObject>();
            GameObject root = Node("HappyBox");
            HappyBox box = root.AddComponent<HappyBox>();
            box.audioSource = root.AddComponent<AudioSource>();
            // Title, BoxMask and BulletEmit start inactive, so nothing in them shows until the
            // HappyBox script turns them on.
            box.titleAnimator = Node("Title", root.transform, active: false).AddComponent<Animator>();
            box.boxMask = Node("BoxMask", root.transform, active: false);
            box.boxMask.AddComponent<SpriteRenderer>();
            box.bulletEmit = Node("BulletEmit", root.transform, active: false);
            box.happyBoxClip_EN = Clip("happyBoxClip_EN");
            box.happyBoxClip_CN = Clip("happyBoxClip_CN");
            box.Invoke("BoxAnimationEnd", 2f);
        }
    }
}
