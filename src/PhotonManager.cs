using UnityEngine;
using Photon;


public class PhotonManager : Photon.MonoBehaviour {
    public int sendRate = 10;
    public int sendRateOnSerialize = 5;
    public byte maxPlayers = 4;

    public delegate void OnPhotonManagerEvent(bool success);
    public OnPhotonManagerEvent onLocalJoinedRoom;
    public OnPhotonManagerEvent onLocalLeftRoom;
    private RoomOptions roomOptions;


    public void Start()
    {
        // With lobby auto-join off, the master connection callback is what starts matchmaking.
        PhotonNetwork.autoJoinLobby = false;
    }



    void OnDestroy()
    {
       
        // Leaving the scene, pausing or quitting all drop the connection, so a paused mobile app
        // does not hold a room slot.
        PhotonNetwork.Disconnect();

    }



    void OnApplicationPause(bool paused)
    {
        if (paused) {
           
            PhotonNetwork.Disconnect();
        }


       
    }


    void OnApplicationQuit()
    {
        
        PhotonNetwork.Disconnect();
    }


    public void Connect()
    {
        PhotonNetwork.sendRate = sendRate;
        PhotonNetwork.sendRateOnSerialize = sendRateOnSerialize;
        // Send rates are set before connecting so they apply from the first messages.
        PhotonNetwork.ConnectUsingSettings(AppConst.GetPhotonGameVersionSettings());
        PhotonNetwork.logLevel = PhotonLogLevel.Full;
    }



    public void OnConnectedToMaster()
    {
        
        PhotonNetwork.JoinRandomRoom();
    }

    public void OnJoinedLobby()
    {
       
        PhotonNetwork.JoinRandomRoom();


    }



    public void OnPhotonRandomJoinFailed()
    {
        
        
           
        // No random room was available, so a new open, visible room for up to maxPlayers is
        // created with a server-chosen name.
        this.roomOptions = new RoomOptions() { IsOpen = true, MaxPlayers = this.maxPlayers, IsVisible = true };
        PhotonNetwork.CreateRoom(null, this.roomOptions, null);
        
    }


    public void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
       

        //this case could happen when it couldn't connect to the network because there are too much user on the network at the moment or if there is some wallbreak system (firewall) that disabled the communication with photon network (server)

        if (this.onLocalJoinedRoom != null)
        {
            // Connection failures are reported through the join callback as false, so listeners
            // see a single success or failure.
            this.onLocalJoinedRoom(false);
        }



    }


    public void OnJoinedRoom()
    {
       

        if (this.onLocalJoinedRoom != null)
        {
            this.onLocalJoinedRoom(true);
        }





    }

    public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
       

       

        if (this.onLocalJoinedRoom != null)
        {
            this.onLocalJoinedRoom(false);
        }
    }


    public void OnPhotonMaxCccuReached()
    {
       
    }

    public void OnLeftRoom()
    {
      



        if (this.onLocalLeftRoom != null)
        {
            this.onLocalLeftRoom(true);
        }


    }


    public void LeaveRoom()
    {


        //remove player that leaves the room from server to enable other user to join a room
        PhotonNetwork.Disconnect();
    }






    #region ConnectionFailCallback implementation


    public void OnConnectedToPhoton()
    {
       
    }

    public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
       

        if (this.onLocalJoinedRoom != null)
        {
            this.onLocalJoinedRoom(false);
        }



    }


    public void OnConnectionFail(DisconnectCause cause)
    {
       

        //this case could happen when it couldn't connect to the network because there are too much user on the network at the moment or if there is some wallbreak system (firewall) that disabled the communication with photon network (server)

        if (this.onLocalJoinedRoom != null)
        {
            this.onLocalJoinedRoom(false);
        }

    }


    #endregion




}
