namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum Badges : short
    {
        /// <summary>
        /// Join the experience user takes on challenges that should encourage them to improve ability for customer-driven thinking and delivering a product and decrease fear of failing.
        /// </summary>
        Explorer,

        /// <summary>
        /// Join the experience individual has their mind opened for empowering the organization.
        /// </summary>
        Researcher,

        /// <summary>
        /// A welcome badge for each new user -  encourage newcomers to follow the thinking process through the challenge.
        /// </summary>
        WelcomeToJungle,

        /// <summary>
        /// Join the experience newcomer completes first challenge — "Unless you try to do something, you will never know what you can achieve" — Albus Dumbledore.
        /// </summary>
        EarlyBird,

        /// <summary>
        /// Join the experience user adds a video or attachment to professional users' challenge.
        /// </summary>
        BallotMaterial,

        /// <summary>
        /// Join the experience - user gets access to attachment functionality for ideas in saas challenge.
        /// </summary>
        BladeRunner,

        /// <summary>
        /// User gets badge after 500 activity points collected.
        /// </summary>
        DownTheRabbitHole,

        /// <summary>
        /// User gets badge after completing 20 user tracks.
        /// </summary>
        TheForceAwakens,
        // names 003 uses
        ActionItemInYourLifeEntered = 8
    }
}
