// The story scene (UI.StoryPlayer) with the intro and outro movies. A movie is an animation with its sound
// (a MoviePlayer: Animator and AudioSource); its clip ends with an animation event that hides the movie,
// and a tap on it (Skip) hides it sooner.
using UI;
using UnityEngine;
using LorvaTor.UI;

namespace Start
{
    public static class StoryScene
    {
        public const float IntroSeconds = 8, OutroSeconds = 8;

        [Scene("Story")]
        static void Build()
        {
            var story = Ui.Root<StoryPlayer>(StoryPlayer.SCENE, 50);
            story.background = Ui.Image(story, "Background");
            story.intro = Movie(story, "Intro", "story_intro", IntroSeconds);
            story.outro = Movie(story, "Outro", "story_outro", OutroSeconds);
        }

        static MoviePlayer Movie(Component parent, string name, string term, float seconds)
        {
            var movie = Ui.Add<MoviePlayer>(parent, name);
            movie.animator = movie.GetComponent<Animator>();
            movie.animator.AddAnimationEvent("Play", seconds, nameof(MoviePlayer.Hide));
            movie.source = movie.GetComponent<AudioSource>();
            movie.audioClip = Assets.Clip(name.ToLowerInvariant(), seconds);
            Ui.Label(movie, "Caption", term);
            movie.foreground = Ui.Image(movie, "Foreground");
            movie.overlayButton = Ui.Add<PointerListener>(movie, "Skip");
            movie.overlayButton.gameObject.AddComponent<UnityEngine.UI.Image>();
            return movie;
        }
    }
}
