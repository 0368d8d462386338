namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Ad position. Used to place banner ads at the screen when created. 
    /// </summary>
     public enum AdPosition
     {
        /// <summary>
        /// Represents a banner ad that is positioned at the top of the screen.
        /// </summary>
         Top, 

        /// <summary>
        /// Represents a banner ad that is positioned at the bottom of the screen.
        /// </summary>
         Bottom, 
        
        /// <summary>
        /// Represents a banner ad that is positioned at the top left of the screen.
        /// </summary>
         TopLeft,

         /// <summary>
         /// Represents a banner ad that is positioned at the top right of the screen.
         /// </summary>
         TopRight,

         /// <summary>
         /// Represents a banner ad that is positioned at the bottom left of the screen.
         /// </summary>
         BottomLeft,
        
         /// <summary>
         /// Represents a banner ad that is positioned at the bottom right of the screen.
         /// </summary>
         BottomRight,
     }
}
