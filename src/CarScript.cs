/*
 * Controls the player's car: it follows the Motor transform, fires pooled rockets, and runs the
 * death and restart sequences. Start resets shared static state (dead, tablet,
 * TimerScript.lvlTimer) and detaches the rocket pool. Update handles the fire key, fades the
 * rocket button, and smooths the car onto the motor while alive. Death and Rocket drive the
 * camera's reaction by writing shake, roll and colour flashes into CameraScript's static fields.
 */
using UnityEngine;
using System;
using System.Collections;

using UnityEngine.UI;

[Serializable]

public class CarScript : MonoBehaviour {

public Transform motor;

float smooth;

/// <summary>
/// Shared death flag that CameraScript also reads; Death sets it, and Start and Restart clear it.
/// </summary>
[NonSerialized]
    public static bool  dead;



public GameObject rocketPrefab;



 Vector3 rPose;



/// <summary>
/// Set as soon as any touch is seen, and it stays true until Start runs again.
/// </summary>
[NonSerialized]

public static bool  tablet;

public AudioSource a;

public Transform tr;

public MeshRenderer mr;

/// <summary>
/// Rocket pool: any inactive entry is free to fire.
/// </summary>
public Transform[] rockets;

public Transform explode,car_pieces;

public BarrierScript bs;

public GameObject crash_cam;

public TimerScript ts;
[NonSerialized]

    public static bool enemyAhead;

ParticleSystem p;

public ParticleSystem p_01,p_02;

GameObject ground;

public Color[] colors;

Color particleColor;

public GameObject target;



Transform target_t;
public Image rocket_img;
public int sign;

public CanvasGroup rocket_cg;

public void Start () {

 TimerScript.lvlTimer=0;



 target_t=target.transform;



 ground=GameObject.Find("Ground");





 smooth=5;





 dead=false;



   tablet=false;



       // The particle colour is chosen per level from colors, so it needs an entry for every level
       // index.
       particleColor=colors[TitleScript.levelIndex];

       p=GetComponent<ParticleSystem>();

   p_01.startColor=particleColor;

       p_02.startColor=particleColor;



        // Rockets are deactivated and unparented so they wait in the pool and fly in world space
        // instead of following the car.
        for(int i=0;i<rockets.Length;i++) {

              		rockets[i].gameObject.SetActive(false);



              		rockets[i].parent=null;

              	}

    

          }



    /// <summary>
    /// Fires only while not blocked. It dims the rocket button to half alpha, flashes the backdrop
    /// blue, adds shake, and launches the first inactive rocket one unit above the car; if every
    /// rocket is active, nothing launches.
    /// </summary>
    public void Rocket() {

          

            if(!MotorScript.blocked) {

            float alpha =0.5f;

            Color color=rocket_img.color;

            color.a=alpha;

            rocket_img.color=color;

        rPose=tr.position;

        rPose.y+=1;

        CameraScript.shakeMgt=1.5f;

        CameraScript.bc=Color.blue;

        CameraScript.tc=Color.blue;



        for(int i=0;i<rockets.Length;i++)

            if(!rockets[i].gameObject.activeInHierarchy) {

              rockets[i].gameObject.SetActive(true);

              rockets[i].position=rPose;

              rockets[i].rotation=Quaternion.identity;

              // Stops after launching one rocket per call.
              return;

          }



          }

    }

      /// <summary>
      /// Undoes a death for another try by clearing the timer and flags, resetting the barrier, and
      /// playing the explosion at the car. Because dead is now false, Update re-enables the ground
      /// and the car renderer.
      /// </summary>
      public void Restart() {

              TimerScript.lvlTimer=0;

             MotorScript.blocked=false;

             dead=false;

              bs.Restart();



                  explode.position=transform.position;

                  explode.SendMessage("Boom");

              p.Play();



    }

   public IEnumerator Death() {

      // Runs only once per life, and only in the chase view.
      if(!dead && CameraScript.on) {

           dead=true;

              int death_count=PlayerPrefs.GetInt("Death",0);



              death_count++;



              PlayerPrefs.SetInt("Death",death_count);



        ts.StopInfo();



     			a.pitch=UnityEngine.Random.Range(0.5f,1);



     			a.volume=UnityEngine.Random.Range(0.9f,1);



                a.Play();



                p.Play();



            CameraScript.shakeMgt=2;

             CameraScript.zAngle=90;



             CameraScript.bc=new Color(UnityEngine.Random.Range(1,0.75f),0,UnityEngine.Random.Range(0,0.25f));

            CameraScript.tc=new Color(UnityEngine.Random.Range(1,0.75f),0,UnityEngine.Random.Range(0,0.25f));



            // Slow motion. The 0.1 s wait below counts scaled time, so it lasts about 2 real
            // seconds.
            Time.timeScale=0.05f;



            explode.position=transform.position;

            explode.SendMessage("Boom");



            car_pieces.position=tr.position;

            car_pieces.SendMessage("Boom");



            float z;

            // Pushes the camera rig 10 units back along z.
            Vector3 temp=Camera.main.transform.root.position;

            z=Camera.main.transform.root.position.z-10;



             temp.z=z;

            Camera.main.transform.root.position=temp;



             mr.enabled=false;

              yield return new WaitForSeconds(0.1f);



           if(ground.activeInHierarchy)

              ground.SetActive(false);



              mr.enabled=false;

              // Switches the camera to the top-down view.
              CameraScript.on=false;



              p.Play();

               if(target.activeInHierarchy)

              target.SendMessage("Die");



              crash_cam.SetActive(true);



     }



 }



   public void Update () {

           if(Input.GetKeyDown(KeyCode.UpArrow))

            Rocket();



          float alpha;

          

          // The button fades in at 5 alpha units per real second (from 0.5 after firing back to 1
          // in 0.1 s), and it takes input only while firing is possible.
          if(!dead  && target.activeInHierarchy && !MotorScript.blocked && CameraScript.on) {

              alpha =Mathf.MoveTowards(rocket_img.color.a,1,Time.unscaledDeltaTime*5);

              Color color=rocket_img.color;

            color.a=alpha;

            rocket_img.color=color;

              rocket_cg.interactable=true;

              rocket_cg.blocksRaycasts=true;

            }

              else {

                   alpha =Mathf.MoveTowards(rocket_img.color.a,0,Time.unscaledDeltaTime*5);

              Color color=rocket_img.color;
            color.a=alpha;
            rocket_img.color=color;

              rocket_cg.interactable=false;
              rocket_cg.blocksRaycasts=false;

              

              }



          

          if(!tablet && Input.touchCount>0)

            tablet=true;

          

          

    if(!dead) {

     

       // Restores the ground and car renderer that Death hid.
       if(!ground.activeInHierarchy) {

              ground.SetActive(true);

              mr.enabled=true;

      }



 // Rotation uses scaled time while position uses unscaled time, so in slow motion the car keeps
 // tracking the motor's position but turns slowly.
 tr.rotation =Quaternion.Lerp(tr.rotation,motor.rotation,Time.deltaTime*15);



   tr.position = Vector3.Lerp(tr.position,motor.position,Time.unscaledDeltaTime*15);

    }

 

   }



   public void Main() {}



}
