namespace Storm.Tray.Helpers
{
    /// <summary>
    /// The member names are sent as event names, so renaming one changes the wire protocol.
    /// </summary>
    public enum RoomEvent
    {

        roomJoin,   // joined in room

        roomJoined,  // result of join room

        reJoinRoom,   // rejoin room when app start

        roomUpdate, // Request update data
        roomUpdateAny, // Request update data
        roomUpdated,    // Update data with broadcast all app (can subscribe by Frontend)

        roomLeave,
        roomLeft
    }
}
