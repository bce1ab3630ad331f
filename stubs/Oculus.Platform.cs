// Stand-in for the Oculus.Platform service (rooms and leaderboards): in-process, plain.
// Each call is answered by the service at once; the answer waits in a queue until
// Request.RunCallbacks() hands it to the callback given with OnComplete.
using System.Collections.Generic;
using System.Linq;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
    public enum RoomJoinPolicy { None, Everyone, FriendsOfMembers, FriendsOfOwner, InvitedUsers }
    public enum LeaderboardFilterType { None, Friends }
    public enum LeaderboardStartAt { Top, CenteredOnViewer }

    public class Message
    {
        public delegate void Callback(Message message);

        readonly Models.Room room;
        readonly LeaderboardEntryList entries;
        readonly string error;
        public bool IsError { get { return error != null; } }

        internal Message(string error, Models.Room room = null, LeaderboardEntryList entries = null)
        {
            this.error = error;
            this.room = room;
            this.entries = entries;
        }

        public Models.Room GetRoom() { return room; }
        public LeaderboardEntryList GetLeaderboardEntryList() { return entries; }
    }

    public class Request
    {
        static readonly List<Request> queue = new List<Request>();

        readonly Message answer;
        Message.Callback callback;

        internal Request(Message answer)
        {
            this.answer = answer;
            queue.Add(this);
        }

        public Request OnComplete(Message.Callback callback)
        {
            this.callback = callback;
            return this;
        }

        /// <summary>Delivers the answers queued so far (answers to calls made inside callbacks wait for the next run).</summary>
        public static void RunCallbacks()
        {
            var due = queue.ToList();
            queue.Clear();
            foreach (var request in due)
                if (request.callback != null) request.callback(request.answer);
        }

        /// <summary>Stand-in only: clears the queue, the rooms and the leaderboards.</summary>
        public static void Reset()
        {
            queue.Clear();
            Rooms.Clear();
            Leaderboards.Clear();
        }
    }

    public static class Rooms
    {
        /// <summary>Readable by the host: rooms this user is in, descriptions set, rooms whose invite flow was launched.</summary>
        public static readonly Dictionary<ulong, Models.Room> joined = new Dictionary<ulong, Models.Room>();
        public static readonly Dictionary<ulong, string> descriptions = new Dictionary<ulong, string>();
        public static readonly List<ulong> invitableFlows = new List<ulong>();
        static ulong lastID;

        public static Request CreateAndJoinPrivate(RoomJoinPolicy joinPolicy, uint maxUsers, bool subscribeToUpdates)
        {
            var room = new Models.Room(++lastID, joinPolicy, maxUsers);
            joined[room.ID] = room;
            return new Request(new Message(null, room));
        }

        public static Request Leave(ulong roomID)
        {
            Models.Room room;
            if (!joined.TryGetValue(roomID, out room)) return new Request(new Message("not in room " + roomID));
            joined.Remove(roomID);
            return new Request(new Message(null, room));
        }

        public static Request SetDescription(ulong roomID, string description)
        {
            Models.Room room;
            if (!joined.TryGetValue(roomID, out room)) return new Request(new Message("not in room " + roomID));
            room.Description = description;
            descriptions[roomID] = description;
            return new Request(new Message(null, room));
        }

        public static Request LaunchInvitableUserFlow(ulong roomID)
        {
            if (!joined.ContainsKey(roomID)) return new Request(new Message("not in room " + roomID));
            invitableFlows.Add(roomID);
            return new Request(new Message(null));
        }

        internal static void Clear()
        {
            joined.Clear();
            descriptions.Clear();
            invitableFlows.Clear();
            lastID = 0;
        }
    }

    public static class Leaderboards
    {
        /// <summary>The user signed in to the platform; null means the device name.</summary>
        public static string loggedInUser;

        static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

        static string User { get { return loggedInUser ?? UnityEngine.SystemInfo.deviceName; } }

        /// <summary>Keeps the user's best score unless forceUpdate.</summary>
        public static Request WriteEntry(string leaderboardName, long score, byte[] extraData, bool forceUpdate)
        {
            Dictionary<string, long> board;
            if (!boards.TryGetValue(leaderboardName, out board)) boards[leaderboardName] = board = new Dictionary<string, long>();
            long old;
            // extraData is dropped in this stub; the Oculus service stores it with the entry.
            if (forceUpdate || !board.TryGetValue(User, out old) || score > old) board[User] = score;
            return new Request(new Message(null));
        }

        /// <summary>Entries high to low; a board nobody wrote to is an error.</summary>
        public static Request GetEntries(string leaderboardName, int limit, LeaderboardFilterType filter, LeaderboardStartAt startAt)
        {
            Dictionary<string, long> board;
            if (!boards.TryGetValue(leaderboardName, out board)) return new Request(new Message("leaderboard " + leaderboardName + " not found"));
            // With the Friends filter this stub keeps only the viewer's own entry; the service
            // also returns the viewer's friends.
            var ranked = board.Where(e => filter == LeaderboardFilterType.None || e.Key == User)
                .OrderByDescending(e => e.Value).ThenBy(e => e.Key, System.StringComparer.Ordinal).ToList();
            int start = 0;
            if (startAt == LeaderboardStartAt.CenteredOnViewer)
                start = System.Math.Max(0, ranked.FindIndex(e => e.Key == User) - limit / 2);
            var list = new LeaderboardEntryList(ranked.Skip(start).Take(limit)
                .Select(e => new LeaderboardEntry(new User(e.Key), e.Value)));
            return new Request(new Message(null, null, list));
        }

        internal static void Clear()
        {
            boards.Clear();
            loggedInUser = null;
        }
    }
}

namespace Oculus.Platform.Models
{
    public class Room
    {
        public ulong ID { get; private set; }
        public string Description { get; internal set; }
        internal readonly RoomJoinPolicy joinPolicy;
        internal readonly uint maxUsers;

        internal Room(ulong id, RoomJoinPolicy joinPolicy, uint maxUsers)
        {
            ID = id;
            this.joinPolicy = joinPolicy;
            this.maxUsers = maxUsers;
            Description = string.Empty;
        }
    }

    public class User
    {
        public string OculusID { get; private set; }
        internal User(string oculusID) { OculusID = oculusID; }
    }

    public class LeaderboardEntry
    {
        public User User { get; private set; }
        public long Score { get; private set; }
        internal LeaderboardEntry(User user, long score) { User = user; Score = score; }
    }

    public class LeaderboardEntryList
    {
        readonly List<LeaderboardEntry> entries;
        internal LeaderboardEntryList(IEnumerable<LeaderboardEntry> entries) { this.entries = entries.ToList(); }
        public int Count { get { return entries.Count; } }
        public LeaderboardEntry this[int index] { get { return entries[index]; } }
    }
}
