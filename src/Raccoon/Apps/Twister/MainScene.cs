/*
 * Declares the Twister main scene as a BaseScene with no members.
 */
namespace JalvaNor.Raccoon.Apps.Twister
{
        public class MainScene : BaseScene
        {

        }
}
