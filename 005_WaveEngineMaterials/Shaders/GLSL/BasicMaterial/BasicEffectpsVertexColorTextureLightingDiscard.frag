precision mediump float;

uniform sampler2D Texture0;
uniform vec4 Parameters[5];
#define EyePosition Parameters[0].xyz
#define ReferenceAlpha Parameters[0].w
#define AmbientLightColor Parameters[1].xyz
#define Alpha Parameters[1].w
#define SpecularPower Parameters[2].w
#define LightDirection Parameters[3].xyz
#define LightColor Parameters[4].xyz

varying vec4 vColor;
varying vec2 vTexCoord;
varying vec3 vPosition;
varying vec3 vNormal;

void main()
{
    vec4 color = vec4(vColor.rgb, vColor.a * Alpha);
    color *= texture2D(Texture0, vTexCoord);
    if (color.a < ReferenceAlpha)
    {
        discard;
    }

    vec3 normal = normalize(vNormal);
    vec3 toLight = -normalize(LightDirection);
    vec3 toEye = normalize(EyePosition - vPosition);
    vec3 diffuse = AmbientLightColor + max(dot(normal, toLight), 0.0) * LightColor;
    float specular = pow(max(dot(normal, normalize(toLight + toEye)), 0.0), SpecularPower);
    color.rgb = color.rgb * diffuse + specular * LightColor;
    gl_FragColor = color;
}
